/*
 * Changes location layer status values through the list-based changer, resolving each (location,
 * layer status) pair to its GameStatus, then notifies the manager once for each distinct location.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// ロケーション・レイヤーステータス変更実行アクション
    /// </summary>
    internal class GameLocationLayerStatusChanger : GameEntityLayerStatusChangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.LocationList[entityName].LayerStatusList[statusName];
        }
        internal GameLocationLayerStatusChanger(string[] locationNameList, string[] statusNameList, int[] indexList,
            GameStatusChangeFunction func, string value, GameManager mgr)
            : base(locationNameList, statusNameList, indexList,
                  func, value, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            // Notification follows the whole batch of changes; names [Hall, Hall, Attic] notify
            // Hall, then Attic.
            foreach (string locationName in this.DistinctEntityNameList)
            {
                this.Mgr.OnLocationStatusUpdated(locationName);
            }
        }
    }
}
