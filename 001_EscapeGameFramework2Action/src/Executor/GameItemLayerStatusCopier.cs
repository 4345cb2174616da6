/*
 * Copies layer status values between items with the copier base, resolving each pair through
 * GetStatus, then notifies the manager once for each destination item.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;
    using System.Linq;

    /// <summary>
    /// アイテム・レイヤーステータス複製実行アクション
    /// </summary>
    internal class GameItemLayerStatusCopier : GameEntityLayerStatusCopierBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.ItemList[entityName].LayerStatusList[statusName];
        }
        internal GameItemLayerStatusCopier(string[] srcItemNameList, string[] srcStatusNameList, int[] srcIndexList,
            string[] dstItemNameList, string[] dstStatusNameList, int[] dstIndexList, GameManager mgr)
            : base(srcItemNameList, srcStatusNameList, srcIndexList,
                  dstItemNameList, dstStatusNameList, dstIndexList, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            // Only destination items are notified, and Distinct collapses repeats: destinations
            // [A, B, A] notify A, then B.
            foreach (string itemName in this.DstEntityNameList.Distinct())
            {
                this.Mgr.OnItemStatusUpdated(itemName);
            }
        }
    }
}
