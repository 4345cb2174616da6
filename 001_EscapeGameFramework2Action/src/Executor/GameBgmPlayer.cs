/*
 * Starts or stops background music on the shared GameManager, choosing the call from an operator
 * word fixed at construction.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    internal class GameBgmPlayer: IGameExecutor
    {
        private enum PlayOperator
        {
            Play,   // 再生
            Stop    // 停止
        }
        private PlayOperator playOps;
        private GameManager mgr;
        /// <summary>
        /// Parsing ignores case, so "play" and "STOP" both work; any other word makes Enum.Parse
        /// throw here, when the executor is built, not when it runs.
        /// </summary>
        internal GameBgmPlayer(string playOpsStr, GameManager mgr)
        {
            // PlayOperator取得
            this.playOps = (PlayOperator)Enum.Parse(typeof(PlayOperator), playOpsStr, true);
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            switch (this.playOps)
            {
                case PlayOperator.Play:
                    this.mgr.PlayBgm();
                    break;
                case PlayOperator.Stop:
                    this.mgr.StopBgm();
                    break;
            }
        }
    }
}
