/*
 * Records how many hints may be viewed and the names of obtained hints; for XmlSerializer the
 * names are written as a NameList element holding Name items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorleTor.Models
{
    public class HintRefferDataModel
    {
        /// <summary>
        /// 閲覧可能なヘルプの件数を取得または設定する
        /// </summary>
        public int ReferableCount { get; set; } = 0;


        /// <summary>
        /// 入手したヘルプの名称リストを取得または設定する
        /// </summary>
        [XmlArray("NameList")]
        [XmlArrayItem("Name")]
        public List<string> NameList { get; set; }
    }
}
