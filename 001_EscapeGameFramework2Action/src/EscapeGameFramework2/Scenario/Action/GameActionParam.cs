using EscapeGameFrameWork2.Scenario.Action.Condition;
using EscapeGameFrameWork2.Scenario.Action.Executor;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario.Action
{
    /// <summary>
    /// アクション定義
    /// </summary>
    public class GameActionParam
    {
        /// <summary>
        /// アクションクラス名（GameUpMoveAction など）
        /// </summary>
        [XmlAttribute]
        public string Class { get; set; }
        /// <summary>
        /// パラメータ（SCENARIO_PARAM_DELIMITER 区切り）
        /// </summary>
        [XmlAttribute]
        public string Parameter { get; set; } = "";
        /// <summary>
        /// アイテム条件一覧
        /// </summary>
        [XmlArrayItem("Condition")]
        public List<GameConditionItemParam> ItemConditionList { get; set; } = new List<GameConditionItemParam>();
        /// <summary>
        /// ロケーション条件一覧
        /// </summary>
        [XmlArrayItem("Condition")]
        public List<GameConditionLocationParam> LocationConditionList { get; set; } = new List<GameConditionLocationParam>();
        /// <summary>
        /// 実行一覧
        /// </summary>
        [XmlArrayItem("Executor")]
        public List<GameExecutorParam> ExecutorList { get; set; } = new List<GameExecutorParam>();
    }
}
