/*
 * Abstract base of every executor: one DoExecute that takes the triggering event args.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// ゲーム実行アクション：インターフェース
    /// </summary>
    internal abstract class IGameExecutor
    {
        internal abstract void DoExecute(EventArgs e);
    }
}
