/*
 * Matches only timer events whose Name equals the timer name given at construction; checkEvent
 * returns false for every other event type and timer name.
 */
namespace EscapeGameFrameWork2.Action
{
    using EscapeGameFrameWork2.Action.Condition;
    using EscapeGameFrameWork2.Action.Executor;
    using EscapeGameFrameWork2.Event;
    using System.Collections.Generic;

    /// <summary>
    /// ロケーション移動：時間経過
    /// </summary>
    internal class GameTimerCompleteAction : GameActionBase
    {
        private string timerName;
        internal GameTimerCompleteAction(List<IGameCondition> conditionList, List<IGameExecutor> executorList, string timerName) :
            base(conditionList, executorList)
        {
            this.timerName = timerName;
        }
        protected override bool checkEvent(EventArgs e)
        {
            GameTimerEventArgs? args = e as GameTimerEventArgs;
            if (args == null) { return false; }
            // The comparison is ordinal and case-sensitive, so "Door" and "door" name different
            // timers.
            if (!args.Name.Equals(this.timerName)) { return false; }
            return true;
        }
    }
}
