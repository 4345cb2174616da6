/*
 * Runs a list of child executors in insertion order, passing each the same event args. Subclasses
 * fill batchExecutorList, and while that list is empty DoExecute does nothing.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using System.Collections.Generic;

    /// <summary>
    /// 複数ゲーム実行基本クラス
    /// </summary>
    internal abstract class GameBatchExecutorBase: IGameExecutor
    {
        protected List<IGameExecutor> batchExecutorList;
        protected GameBatchExecutorBase()
        {
            this.batchExecutorList = new List<IGameExecutor>();
        }
        internal override void DoExecute(EventArgs e)
        {
            foreach (IGameExecutor executor in this.batchExecutorList)
            {
                executor.DoExecute(e);
            }
        }
    }
}
