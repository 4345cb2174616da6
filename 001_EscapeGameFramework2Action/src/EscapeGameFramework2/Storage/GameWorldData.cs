/*
 * Holds the save-game snapshot of the world: the current location name and one state entry for
 * each location, item and hint, each carrying a Name. XmlSerializer writes the names, flags and
 * counts marked XmlAttribute as attributes. None of the lists is initialized, so a new instance
 * has null lists until they are filled.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Storage
{
    /// <summary>
    /// セーブデータ（ゲーム世界の状態）
    /// </summary>
    public class GameWorldData
    {
        /// <summary>
        /// 現在のロケーション名
        /// </summary>
        public string CurrentLocationName { get; set; }
        /// <summary>
        /// ロケーションの状態一覧
        /// </summary>
        public List<GameLocationData> LocationDataList { get; set; }
        /// <summary>
        /// アイテムの状態一覧
        /// </summary>
        public List<GameItemData> ItemDataList { get; set; }
        /// <summary>
        /// ヒントの状態一覧
        /// </summary>
        public List<GameHintData> HintDataList { get; set; }
    }

    /// <summary>
    /// エンティティの状態
    /// </summary>
    public abstract class GameEntityData
    {
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// BaseStatus and LayerStatusList have no XML attribute, so they become child elements.
        /// Each layer entry is written as a GameStatusData element inside a LayerStatusList
        /// wrapper.
        /// </summary>
        public GameStatusData BaseStatus { get; set; }
        public List<GameStatusData> LayerStatusList { get; set; }
    }

    /// <summary>
    /// ロケーションの状態
    /// </summary>
    public class GameLocationData : GameEntityData
    {
    }

    /// <summary>
    /// アイテムの状態
    /// </summary>
    public class GameItemData : GameEntityData
    {
        [XmlAttribute]
        public bool IsAcquired { get; set; }
        [XmlAttribute]
        public int AcquiredIndex { get; set; }
        [XmlAttribute]
        public int ConsumeCount { get; set; }
    }

    /// <summary>
    /// ステータスの状態
    /// </summary>
    public class GameStatusData
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public bool IsVisible { get; set; }
        /// <summary>
        /// There is no wrapper element: each string becomes its own Value element, in list order.
        /// </summary>
        [XmlElement("Value")]
        public List<string> ValueList { get; set; }
    }

    /// <summary>
    /// ヒントの状態
    /// </summary>
    public class GameHintData
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public bool IsClosed { get; set; }
    }
}
