/*
 * Event data for an item acquisition change: the item name and whether the item is now acquired.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム取得イベント引数
    /// </summary>
    public class GameItemAcquireEventArgs : GameNameEventArgs
    {
        /// <summary>
        /// 取得済みかどうか
        /// </summary>
        public bool IsAcquired { get; private set; }
        public GameItemAcquireEventArgs(string name, bool isAcquired) : base(name)
        {
            this.IsAcquired = isAcquired;
        }
    }
}
