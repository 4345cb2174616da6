/*
 * Timer event data whose Name identifies the timer concerned.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// タイマーイベント引数（Name はタイマー名）
    /// </summary>
    public class GameTimerEventArgs : GameNameEventArgs
    {
        public GameTimerEventArgs(string name) : base(name)
        {
        }
    }
}
