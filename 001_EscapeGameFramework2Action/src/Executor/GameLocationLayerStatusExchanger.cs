/*
 * Exchanges a layer status value between two location positions through the exchanger base, then
 * reports the affected locations to the manager.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// ロケーション・レイヤーステータス交換実行アクション
    /// </summary>
    internal class GameLocationLayerStatusExchanger : GameEntityLayerStatusExchangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.LocationList[entityName].LayerStatusList[statusName];
        }
        internal GameLocationLayerStatusExchanger(string locationName1, string statusName1, int index1, string locationName2, string statusName2, int index2,
            GameManager mgr)
            : base(locationName1, statusName1, index1, locationName2, statusName2, index2, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            this.Mgr.OnLocationStatusUpdated(this.EntityName1);
            // When both sides name the same location, for example two layers of one room, it is
            // reported once; the comparison is ordinal and case-sensitive.
            if (!string.Equals(this.EntityName1, this.EntityName2))
            {
                this.Mgr.OnLocationStatusUpdated(this.EntityName2);
            }
        }
    }
}
