using EscapeGameFrameWork2.Scenario.Entity;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario
{
    /// <summary>
    /// ゲームシナリオ（GameScenario.xml）
    /// </summary>
    public class GameScenario
    {
        /// <summary>
        /// シナリオ内のパラメータ区切り文字
        /// </summary>
        public const string SCENARIO_PARAM_DELIMITER = "|";
        /// <summary>
        /// シナリオバージョン
        /// </summary>
        [XmlAttribute]
        public string Version { get; set; }
        /// <summary>
        /// ロケーション一覧
        /// </summary>
        [XmlArrayItem("Location")]
        public List<GameLocationParam> LocationList { get; set; } = new List<GameLocationParam>();
        /// <summary>
        /// アイテム一覧
        /// </summary>
        [XmlArrayItem("Item")]
        public List<GameItemParam> ItemList { get; set; } = new List<GameItemParam>();
    }
}
