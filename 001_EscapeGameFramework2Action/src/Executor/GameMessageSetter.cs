/*
 * Joins its lines into one multi-line string at construction with GameString.ConvertToMultiLine,
 * and writes that string to GameManager.Message on each execution.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Util;
    internal class GameMessageSetter : IGameExecutor
    {
        private string messages;
        private GameManager mgr;
        internal GameMessageSetter(string[] messages, GameManager mgr)
        {
            this.messages = GameString.ConvertToMultiLine(messages);
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            this.mgr.Message = this.messages;
        }
    }
}
