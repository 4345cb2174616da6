/*
 * Changes item layer status values through the list-based changer, resolving each (item, layer
 * status) pair to its GameStatus, then notifies the manager once for each distinct item.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// アイテム・レイヤーステータス変更実行アクション
    /// </summary>
    internal class GameItemLayerStatusChanger : GameEntityLayerStatusChangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.ItemList[entityName].LayerStatusList[statusName];
        }
        internal GameItemLayerStatusChanger(string[] itemNameList, string[] statusNameList, int[] indexList,
            GameStatusChangeFunction func, string value, GameManager mgr)
            : base(itemNameList, statusNameList, indexList,
                  func, value, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            // An item with several changed layers is reported only once: names [A, A, B] notify A,
            // then B.
            foreach (string itemName in this.DistinctEntityNameList)
            {
                this.Mgr.OnItemStatusUpdated(itemName);
            }
        }
    }
}
