/*
 * Pickup event data: Name is the picked item, or null when the pickup ends.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテムピックアップイベント引数（Name はアイテム名、ピックアップ終了は null）
    /// </summary>
    public class GameItemPickupEventArgs : GameNameEventArgs
    {
        public GameItemPickupEventArgs(string name) : base(name)
        {
        }
    }
}
