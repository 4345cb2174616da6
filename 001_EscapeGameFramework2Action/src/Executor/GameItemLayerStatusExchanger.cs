/*
 * Exchanges a layer status value between two item positions through the exchanger base, then
 * reports the affected items to the manager.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// アイテム・レイヤーステータス交換実行アクション
    /// </summary>
    internal class GameItemLayerStatusExchanger : GameEntityLayerStatusExchangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.ItemList[entityName].LayerStatusList[statusName];
        }
        internal GameItemLayerStatusExchanger(string itemName1, string statusName1, int index1, string itemName2, string statusName2, int index2,
            GameManager mgr)
            : base(itemName1, statusName1, index1, itemName2, statusName2, index2, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            this.Mgr.OnItemStatusUpdated(this.EntityName1);
            // Both sides may name the same item with different layers or indices; this ordinal
            // check keeps that item from being reported twice.
            if (!string.Equals(this.EntityName1, this.EntityName2))
            {
                this.Mgr.OnItemStatusUpdated(this.EntityName2);
            }
        }
    }
}
