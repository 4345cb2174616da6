/*
 * Starts a named timer on the manager with a duration and a limit-operation flag, all fixed at
 * construction, so each execution makes the same StartTimer call.
 */
using System;

namespace EscapeGameFrameWork2.Action.Executor
{
    internal class GameTimerStarter : IGameExecutor
    {
        private string timerName;
        /// <summary>
        /// Kept as a double; the factory parses it from text.
        /// </summary>
        private double timerMs;
        private bool isLimitOperation;
        private GameManager mgr;
        internal GameTimerStarter(string timerName, double timerMs, bool isLimitOperation, GameManager mgr)
        {
            this.timerName = timerName;
            this.timerMs = timerMs;
            this.isLimitOperation = isLimitOperation;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.StartTimer(this.timerName, this.timerMs, this.isLimitOperation);
        }
    }
}
