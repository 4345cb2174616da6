/*
 * Works like the message-setting acquirer but builds only two steps, the acquire sound and a
 * GameItemHandler doing Acquire, Select and Pickup, so no message is set.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    internal class GameItemAcquirerNoMsg : GameBatchExecutorBase
    {
        private string itemName;
        private GameManager mgr;
        internal GameItemAcquirerNoMsg(string itemName, GameManager mgr)
        {
            this.itemName = itemName;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            // Steps are added on the first run only, so repeated execution does not grow the list.
            if (0 >= this.batchExecutorList.Count)
            {
                this.batchExecutorList.Add(new GameSePlayer("ItemAcquire", this.mgr));
                this.batchExecutorList.Add(new GameItemHandler(new string[] { this.itemName, "Acquire", "Select", "Pickup" }, this.mgr));
            }
            base.DoExecute(e);
        }
    }
}
