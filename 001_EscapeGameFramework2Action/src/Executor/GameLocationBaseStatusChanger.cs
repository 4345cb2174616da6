/*
 * Changes a location's base status through the list-based changer, then tells the manager that the
 * location changed.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// ロケーション・ベースステータス変更実行アクション
    /// </summary>
    internal class GameLocationBaseStatusChanger : GameEntityBaseStatusChangerBase
    {
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            // The status name is ignored, since each location exposes a single BaseStatus.
            return this.Mgr.LocationList[entityName].BaseStatus;
        }
        internal GameLocationBaseStatusChanger(string locationName,
            GameStatusChangeFunction func, string value, GameManager mgr) :
            base(locationName, func, value, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            // Runs after the change is applied; this list holds the single location name.
            foreach (string locationName in this.EntityNameList)
            {
                this.Mgr.OnLocationStatusUpdated(locationName);
            }
        }
    }
}
