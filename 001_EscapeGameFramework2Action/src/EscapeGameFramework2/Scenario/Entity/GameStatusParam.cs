using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario.Entity
{
    /// <summary>
    /// ステータス定義
    /// </summary>
    public class GameStatusParam
    {
        /// <summary>
        /// ステータス名
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// 初期表示状態
        /// </summary>
        [XmlAttribute]
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// スロット一覧（スロットごとに値のリストを持つ）
        /// </summary>
        [XmlElement("Slot")]
        public List<GameStatusSlotParam> SlotList { get; set; } = new List<GameStatusSlotParam>();
    }

    /// <summary>
    /// ステータスのスロット定義
    /// </summary>
    public class GameStatusSlotParam
    {
        /// <summary>
        /// 初期値のインデックス
        /// </summary>
        [XmlAttribute]
        public int Initial { get; set; }
        /// <summary>
        /// 値の一覧（画像リソース名、空は画像なし）
        /// </summary>
        [XmlElement("Value")]
        public List<string> ValueList { get; set; } = new List<string>();
    }
}
