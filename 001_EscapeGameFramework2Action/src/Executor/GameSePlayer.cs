/*
 * Plays a sound effect by resource name through GameManager.PlaySe; the name is fixed at
 * construction, and the event args are not used.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// サウンドエフェクト実行
    /// </summary>
    internal class GameSePlayer: IGameExecutor
    {
        private string seResourceName;
        private GameManager mgr;
        internal GameSePlayer(string seResourceName, GameManager mgr)
        {
            this.seResourceName = seResourceName;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.PlaySe(this.seResourceName);
        }
    }
}
