/*
 * Event data naming the item whose status changed; it carries nothing else.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテムステータス変更イベント引数（Name はアイテム名）
    /// </summary>
    public class GameItemStatusChangeEventArgs : GameNameEventArgs
    {
        public GameItemStatusChangeEventArgs(string name) : base(name)
        {
        }
    }
}
