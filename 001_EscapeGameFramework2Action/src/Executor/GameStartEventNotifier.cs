/*
 * Calls GameManager.NotifyGameStarted with a start location name fixed at construction; the event
 * args are ignored, so each execution passes the same name.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// ゲーム開始通知
    /// </summary>
    internal class GameStartEventNotifier : IGameExecutor
    {
        private string newStartLocationName;
        private GameManager mgr;

        internal GameStartEventNotifier(string newStartLocationName, GameManager mgr)
        {
            this.newStartLocationName = newStartLocationName;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.NotifyGameStarted(this.newStartLocationName);
        }
    }
}
