using EscapeGameFrameWork2.Scenario.Action;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario.Entity
{
    /// <summary>
    /// エンティティ（ロケーション・アイテム）定義の基本クラス
    /// </summary>
    public abstract class GameEntityParam
    {
        /// <summary>
        /// エンティティ名
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// 下移動ボタンの表示位置（"Start", "Center", "End" または空）
        /// </summary>
        [XmlAttribute]
        public string DownDisplayAlignment { get; set; }
        /// <summary>
        /// ベースステータス
        /// </summary>
        public GameStatusParam BaseStatus { get; set; }
        /// <summary>
        /// レイヤーステータス一覧
        /// </summary>
        [XmlArrayItem("Status")]
        public List<GameStatusParam> LayerStatusList { get; set; } = new List<GameStatusParam>();
        /// <summary>
        /// アクション一覧
        /// </summary>
        [XmlArrayItem("Action")]
        public List<GameActionParam> ActionList { get; set; } = new List<GameActionParam>();
    }

    /// <summary>
    /// ロケーション定義
    /// </summary>
    public class GameLocationParam : GameEntityParam
    {
        /// <summary>
        /// リセット時の開始ロケーションかどうか
        /// </summary>
        [XmlAttribute]
        public bool IsStart { get; set; }
    }

    /// <summary>
    /// アイテム定義
    /// </summary>
    public class GameItemParam : GameEntityParam
    {
        /// <summary>
        /// 表示名
        /// </summary>
        [XmlAttribute]
        public string DisplayName { get; set; }
        /// <summary>
        /// 消費回数の初期値
        /// </summary>
        [XmlAttribute]
        public int ConsumeCount { get; set; } = 1;
    }
}
