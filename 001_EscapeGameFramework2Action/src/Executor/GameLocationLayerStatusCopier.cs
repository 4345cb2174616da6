/*
 * Copies layer status values between locations with the copier base, resolving each pair through
 * GetStatus, then reports each destination location to the manager once.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;
    using System.Linq;

    /// <summary>
    /// ロケーション・レイヤーステータス複製実行アクション
    /// </summary>
    internal class GameLocationLayerStatusCopier : GameEntityLayerStatusCopierBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.LocationList[entityName].LayerStatusList[statusName];
        }
        internal GameLocationLayerStatusCopier(string[] srcLocationNameList, string[] srcStatusNameList, int[] srcIndexList,
           string[] dstLocationNameList, string[] dstStatusNameList, int[] dstIndexList, GameManager mgr)
            : base(srcLocationNameList, srcStatusNameList, srcIndexList,
                  dstLocationNameList, dstStatusNameList, dstIndexList, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            // The base DoExecute finishes before any notification is sent.
            base.DoExecute(e);
            // Source locations are not reported; destinations [A, B, A] notify only A and B.
            foreach(string locationName in this.DstEntityNameList.Distinct())
            {
                this.Mgr.OnLocationStatusUpdated(locationName);
            }
        }
    }
}
