/*
 * Marks the named hint as closed through the manager's hint manager; the hint name is fixed at
 * construction.
 */
using System;

namespace EscapeGameFrameWork2.Action.Executor
{
   internal class GameHintCloser: IGameExecutor
    {
        private string hintName;
        private GameManager mgr;
        internal GameHintCloser(string hintName, GameManager mgr)
        {
            this.hintName = hintName;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            mgr.HintMgr.SetClosed(this.hintName);
        }
    }
}
