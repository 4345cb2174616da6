/*
 * Exchanges the base statuses of two items through the exchanger base, then notifies the manager
 * for each item.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// アイテム・ベースステータス交換実行アクション
    /// </summary>
    internal class GameItemBaseStatusExchanger : GameEntityBaseStatusExchangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.ItemList[entityName].BaseStatus;
        }
        internal GameItemBaseStatusExchanger(string itemName1, string itemName2, GameManager mgr) :
            base(itemName1, itemName2, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            // Both names are notified even when they are equal, so the same item is then reported
            // twice.
            base.DoExecute(e);
            this.Mgr.OnItemStatusUpdated(this.EntityName1);
            this.Mgr.OnItemStatusUpdated(this.EntityName2);
        }
    }
}
