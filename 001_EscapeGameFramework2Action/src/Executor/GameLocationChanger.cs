/*
 * Sets the manager's current location to a name fixed at construction, passing that name to
 * UpdateCurrentLocation without any check here.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// 移動先ロケーション遷移
    /// </summary>
    internal class GameLocationChanger : IGameExecutor
    {
        private string nextLocationName;
        private GameManager mgr;
        internal GameLocationChanger(string nextLocationName, GameManager mgr)
        {
            this.nextLocationName = nextLocationName;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.UpdateCurrentLocation(this.nextLocationName);
        }
    }
}
