/*
 * On its first execution, builds three child steps and reuses them on later ones: the item-acquire
 * sound, a GameItemHandler that acquires, selects and picks up the item, and a message naming the
 * item.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    internal class GameItemAcquirer: GameBatchExecutorBase
    {
        private string itemName;
        private string? lang;
        private GameManager mgr;
        internal GameItemAcquirer(string itemName, string? lang, GameManager mgr)
        {
            this.itemName = itemName;
            this.lang = lang;
            this.mgr = mgr;
        }
        internal override void DoExecute(EventArgs e)
        {
            // The list is filled only while it is empty, so the message text, with its display
            // name and language, is fixed at the first run.
            if (0 >= this.batchExecutorList.Count)
            {
                this.batchExecutorList.Add(new GameSePlayer("ItemAcquire", this.mgr));
                this.batchExecutorList.Add(new GameItemHandler(new string[] { this.itemName, "Acquire", "Select", "Pickup" }, this.mgr));
                this.batchExecutorList.Add(new GameMessageSetter(new string[] { this.getItemAcquireMessage(this.lang) }, this.mgr));
            }
            base.DoExecute(e);
        }
        private string getItemAcquireMessage(string? lang)
        {
            // A null or empty language falls back to GameManager.LanguageCode; only "ja" gives the
            // Japanese text, and any other code gives the English one.
            if (string.IsNullOrEmpty(lang)) { lang = this.mgr.LanguageCode; }
            if (lang == "ja") { return $"{this.mgr.ItemList[this.itemName].DisplayName}を手に入れた。"; }
            return $"\"{this.mgr.ItemList[this.itemName].DisplayName}\" was acquired.";
        }
    }
}
