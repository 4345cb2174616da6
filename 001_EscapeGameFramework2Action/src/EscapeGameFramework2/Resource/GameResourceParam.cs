using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Resource
{
    /// <summary>
    /// リソース定義（GameResource.xml の1要素）
    /// </summary>
    public class GameResourceParam
    {
        /// <summary>
        /// リソース名
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// リソースの URI（シナリオのリソース基底からの相対）
        /// </summary>
        [XmlAttribute]
        public string Uri { get; set; }
        /// <summary>
        /// リソース種別
        /// </summary>
        [XmlAttribute]
        public GameResourceType Type { get; set; }
        /// <summary>
        /// 格納先属性
        /// </summary>
        [XmlAttribute]
        public GameResourceFileAttribute FileAttribute { get; set; } = GameResourceFileAttribute.Unknown;
        /// <summary>
        /// ゲーム画像上の表示領域（null は全体）
        /// </summary>
        public GameImageRect ImageRect { get; set; }
    }
}
