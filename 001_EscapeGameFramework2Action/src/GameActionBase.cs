/*
 * Holds the conditions and executors built by GameActionFactory. Callers check CanExecute, then
 * call Execute, which runs the executors in list order with the same event.
 */
namespace EscapeGameFrameWork2.Action
{
    using EscapeGameFrameWork2.Action.Condition;
    using EscapeGameFrameWork2.Action.Executor;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ゲームアクション基本クラス
    /// </summary>
    internal abstract class GameActionBase
    {
        private List<IGameCondition> conditionList;
        private List<IGameExecutor> executorList;
        protected GameActionBase(List<IGameCondition> conditionList, List<IGameExecutor> executorList)
        {
            this.conditionList = conditionList;
            this.executorList = executorList;
        }
        /// <summary>
        /// イベントがこのアクションの対象かチェック（既定は常に対象）
        /// </summary>
        protected virtual bool checkEvent(EventArgs e)
        {
            return true;
        }
        /// <summary>
        /// イベントチェックと全条件が成立するか
        /// </summary>
        internal bool CanExecute(EventArgs e)
        {
            // All stops at the first false condition, and an empty condition list counts as met.
            // checkEvent runs first, so no condition is evaluated for an event it rejects.
            return this.checkEvent(e) && this.conditionList.All(c => c.DoCheck());
        }
        /// <summary>
        /// 実行一覧を順に実行する。
        /// </summary>
        internal void Execute(EventArgs e)
        {
            foreach (IGameExecutor executor in this.executorList)
            {
                executor.DoExecute(e);
            }
        }
    }
}
