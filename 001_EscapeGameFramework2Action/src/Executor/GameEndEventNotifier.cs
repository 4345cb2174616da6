/*
 * Forwards execution to GameManager.NotifyGameEnded; the event args are ignored, and the manager
 * is the only state held.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// ゲーム最終クリア通知
    /// </summary>
    internal class GameEndEventNotifier : IGameExecutor
    {
        private GameManager mgr;

        internal GameEndEventNotifier(GameManager mgr)
        {
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.NotifyGameEnded();
        }
    }
}
