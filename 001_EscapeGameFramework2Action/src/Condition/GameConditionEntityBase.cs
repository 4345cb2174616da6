/*
 * Checks whether an entity's statuses hold the values a condition expects. Subclasses choose the
 * entity through Entity, and DoCheck compares each listed status slot against its expected value.
 */
using EscapeGameFrameWork2.Entity;
using EscapeGameFrameWork2.Scenario.Action.Condition;
using System.Linq;

namespace EscapeGameFrameWork2.Action.Condition
{
    /// <summary>
    /// エンティティ条件の基本クラス。エンティティのステータスが条件の値を持つかを調べる。
    /// </summary>
    internal abstract class GameConditionEntityBase : IGameCondition
    {
        protected GameConditionEntityParam Param { get; private set; }
        protected GameManager Mgr { get; private set; }
        protected abstract GameEntityBase Entity { get; }

        internal GameConditionEntityBase(GameConditionEntityParam param, GameManager mgr)
        {
            this.Param = param;
            this.Mgr = mgr;
        }

        internal override bool DoCheck()
        {
            // An empty Name reads the base status, otherwise the named layer status. A name not in
            // LayerStatusList throws KeyNotFoundException. Every entry must match, so an empty
            // StatusList passes. A null Value is compared as an empty string.
            return this.Param.StatusList.All(s =>
                string.Equals((string.IsNullOrEmpty(s.Name) ? Entity.BaseStatus : Entity.LayerStatusList[s.Name]).GetCurrentValue(s.Index), s.Value ?? string.Empty));
        }
    }
}
