/*
 * Applies a set of item operations named at construction, combining the operator words into flags
 * so that one executor can, for example, acquire, select and pick up an item in a single step.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    internal class GameItemHandler : IGameExecutor
    {
        /// <summary>
        /// Bit values let several operators combine; NoOperation (0) remains when only the item
        /// name is given.
        /// </summary>
        [Flags]
        private enum HandlingOperator
        {
            NoOperation = 0x00,
            Acquire = 0x01,
            Loss = 0x02,
            Select = 0x04,
            Pickup = 0x08,
            Consume = 0x10,
            Unconsume = 0x20
        }
        private string itemName;
        private HandlingOperator opeFlags;
        private GameManager mgr;
        internal GameItemHandler(string[] paramList, GameManager mgr)
        {
            this.itemName = paramList[0];
            // Words from index 1 on are parsed case-insensitively and ORed: [key, Acquire, Select,
            // Pickup] gives 0x01|0x04|0x08 = 0x0D, and a repeated word changes nothing.
            for (int i = 1; i < paramList.Length; i++)
            {
                // operator取得
                this.opeFlags |= (HandlingOperator)Enum.Parse(typeof(HandlingOperator), paramList[i], true);
            }
            this.mgr = mgr;
        }
        /// <summary>
        /// Operations run in a fixed order (Acquire, Loss, Consume, Unconsume, Select, Pickup)
        /// whatever order the words came in; with both Acquire and Loss set, the item ends up not
        /// acquired.
        /// </summary>
        internal override void DoExecute(EventArgs e)
        {
            // アイテム取得
            if ((this.opeFlags & HandlingOperator.Acquire) != 0)
            {
                this.mgr.SetItemAcquired(this.itemName, true);
            }
            // アイテム喪失
            if ((this.opeFlags & HandlingOperator.Loss) != 0)
            {
                this.mgr.SetItemAcquired(this.itemName, false);
            }
            // アイテム消費
            if ((this.opeFlags & HandlingOperator.Consume) != 0)
            {
                this.mgr.ConsumeItem(this.itemName);
            }
            // アイテム未消費
            if ((this.opeFlags & HandlingOperator.Unconsume) != 0)
            {
                this.mgr.UnconsumeItem(this.itemName);
            }
            // アイテム選択
            if ((this.opeFlags & HandlingOperator.Select) != 0)
            {
                this.mgr.SelectItem(this.itemName);
            }
            // アイテムピックアップ
            if ((this.opeFlags & HandlingOperator.Pickup) != 0)
            {
                this.mgr.PickupItem(this.itemName);
            }
        }
    }
}
