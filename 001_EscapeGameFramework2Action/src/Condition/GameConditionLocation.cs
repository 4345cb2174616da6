/*
 * Gives the location condition its entity, the location stored under the parameter's name in the
 * manager's list, and leaves the check itself to the inherited DoCheck.
 */
using EscapeGameFrameWork2.Entity;
using EscapeGameFrameWork2.Scenario.Action.Condition;
using System;

namespace EscapeGameFrameWork2.Action.Condition
{
    internal class GameConditionLocation : GameConditionEntityBase
    {
        internal GameConditionLocation(GameConditionLocationParam param, GameManager mgr) : base(param, mgr)
        {
        }

        protected override GameEntityBase Entity
        {
            get
            {
                return Mgr.LocationList[Param.Name];
            }
        }
    }
}
