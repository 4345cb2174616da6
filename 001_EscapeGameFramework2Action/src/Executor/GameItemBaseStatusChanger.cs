/*
 * Changes an item's base status through the list-based changer, then tells the manager that the
 * item changed.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;

    /// <summary>
    /// アイテム・ベースステータス変更実行アクション
    /// </summary>
    internal class GameItemBaseStatusChanger : GameEntityBaseStatusChangerBase
    {
        /// <summary>
        /// The status name is ignored, since each item exposes a single BaseStatus.
        /// </summary>
        protected override GameStatus GetStatus(string entityName, string statusName)
        {
            return this.Mgr.ItemList[entityName].BaseStatus;
        }
        internal GameItemBaseStatusChanger(string itemName,
            GameStatusChangeFunction func, string value, GameManager mgr) :
            base(itemName, func, value, mgr)
        { }
        internal override void DoExecute(EventArgs e)
        {
            base.DoExecute(e);
            // Notification comes after the change is applied; this list holds a single name.
            foreach (string itemName in this.EntityNameList)
            {
                this.Mgr.OnItemStatusUpdated(itemName);
            }
        }
    }
}
