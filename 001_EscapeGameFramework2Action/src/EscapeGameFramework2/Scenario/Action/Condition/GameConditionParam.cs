using System.Collections.Generic;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Scenario.Action.Condition
{
    /// <summary>
    /// エンティティ条件定義の基本クラス
    /// </summary>
    public abstract class GameConditionEntityParam
    {
        /// <summary>
        /// エンティティ名
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// ステータス値の条件一覧（なしは常に成立）
        /// </summary>
        [XmlElement("Status")]
        public List<GameConditionStatusParam> StatusList { get; set; } = new List<GameConditionStatusParam>();
    }

    /// <summary>
    /// ステータス値の条件
    /// </summary>
    public class GameConditionStatusParam
    {
        /// <summary>
        /// レイヤーステータス名（空はベースステータス）
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// スロットのインデックス
        /// </summary>
        [XmlAttribute]
        public int Index { get; set; }
        /// <summary>
        /// 期待する値
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; } = "";
    }

    /// <summary>
    /// アイテム条件定義
    /// </summary>
    public class GameConditionItemParam : GameConditionEntityParam
    {
        /// <summary>
        /// アイテム状態の条件
        /// </summary>
        [XmlAttribute]
        public GameConditionItemFlag Flag { get; set; } = GameConditionItemFlag.DontMind;
    }

    /// <summary>
    /// ロケーション条件定義
    /// </summary>
    public class GameConditionLocationParam : GameConditionEntityParam
    {
    }

    /// <summary>
    /// アイテム状態の条件
    /// </summary>
    public enum GameConditionItemFlag
    {
        DontMind,
        IsAcquired,
        IsNotAcquired,
        IsSelected,
        IsNotSelected,
        IsAllConsumed,
        IsNotAllConsumed
    }
}
