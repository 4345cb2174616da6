using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario.Action.Executor
{
    /// <summary>
    /// 実行定義
    /// </summary>
    public class GameExecutorParam
    {
        /// <summary>
        /// 実行クラス名
        /// </summary>
        [XmlAttribute]
        public string Class { get; set; }
        /// <summary>
        /// パラメータ（SCENARIO_PARAM_DELIMITER 区切り）
        /// </summary>
        [XmlAttribute]
        public string Parameter { get; set; } = "";
    }
}
