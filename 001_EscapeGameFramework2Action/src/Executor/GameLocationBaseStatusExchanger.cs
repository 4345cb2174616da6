/*
 * Exchanges the base statuses of two locations through the exchanger base, then notifies the
 * manager for both.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// ロケーション・ベースステータス交換実行アクション
    /// </summary>
    internal class GameLocationBaseStatusExchanger : GameEntityBaseStatusExchangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.LocationList[entityName].BaseStatus;
        }
        internal GameLocationBaseStatusExchanger(string locationName1, string locationName2, GameManager mgr) :
            base(locationName1, locationName2, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            // The exchange runs before any notification, and both names are reported even when
            // they are equal.
            base.DoExecute(e);
            this.Mgr.OnLocationStatusUpdated(this.EntityName1);
            this.Mgr.OnLocationStatusUpdated(this.EntityName2);
        }
    }
}
