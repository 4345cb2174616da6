/*
 * Selection event data: Name is the selected item, or null when nothing is selected.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム選択イベント引数（Name はアイテム名、未選択は null）
    /// </summary>
    public class GameItemSelectEventArgs : GameNameEventArgs
    {
        public GameItemSelectEventArgs(string name) : base(name)
        {
        }
    }
}
