using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Hint
{
    /// <summary>
    /// ヒント定義（GameHint.xml の1要素）
    /// </summary>
    public class GameHintParam
    {
        /// <summary>
        /// ヒント名
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// ヒントメッセージ
        /// </summary>
        public string Message { get; set; }
    }
}
