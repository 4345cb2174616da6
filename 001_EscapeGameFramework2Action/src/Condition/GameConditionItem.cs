/*
 * Checks one state of a named item for a scenario condition: the base check runs first, then the
 * item is fetched by name from the game manager and the parameter's flag picks which state is
 * tested, such as acquired, currently selected or consumed.
 */
using EscapeGameFrameWork2.Entity;
using EscapeGameFrameWork2.Scenario.Action.Condition;
using System;

namespace EscapeGameFrameWork2.Action.Condition
{
    internal class GameConditionItem : GameConditionEntityBase
    {
        internal GameConditionItem(GameConditionItemParam param, GameManager mgr) : base(param, mgr)
        {
        }

        protected override GameEntityBase Entity
        {
            get
            {
                // The item is looked up again on each access, so checks see its current state.
                return Mgr.ItemList[Param.Name];
            }
        }

        internal override bool DoCheck()
        {
            if (!base.DoCheck()) return false;
            var cParam = Param as GameConditionItemParam;
            var cItem = Entity as GameItem;
            switch(cParam.Flag)
            {
                case GameConditionItemFlag.IsAcquired:
                    return cItem.IsAcquired;
                case GameConditionItemFlag.IsNotAcquired:
                    return !cItem.IsAcquired;
                // Selection compares the item's name with the manager's current selection rather
                // than reading the item itself.
                case GameConditionItemFlag.IsSelected:
                    return string.Equals(cParam.Name, Mgr.CurrentSelectedItemName);
                case GameConditionItemFlag.IsNotSelected:
                    return !string.Equals(cParam.Name, Mgr.CurrentSelectedItemName);
                // A count of zero or less counts as all consumed: a ConsumeCount of 0 gives true
                // and 1 gives false.
                case GameConditionItemFlag.IsAllConsumed:
                    return cItem.ConsumeCount <= 0;
                case GameConditionItemFlag.IsNotAllConsumed:
                    return cItem.ConsumeCount > 0;
                case GameConditionItemFlag.DontMind:
                    return true;
                // Any flag value without a case here throws.
                default:
                    throw new NotImplementedException();

            }
        }
    }
}
