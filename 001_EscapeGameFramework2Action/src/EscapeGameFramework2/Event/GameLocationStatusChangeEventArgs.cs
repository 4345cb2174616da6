/*
 * Event data naming the location whose status changed, with no further detail.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// ロケーションステータス変更イベント引数（Name はロケーション名）
    /// </summary>
    public class GameLocationStatusChangeEventArgs : GameNameEventArgs
    {
        public GameLocationStatusChangeEventArgs(string name) : base(name)
        {
        }
    }
}
