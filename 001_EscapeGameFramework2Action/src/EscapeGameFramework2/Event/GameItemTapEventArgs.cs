/*
 * Tap event data raised by GameItemCanvasView, carrying the ItemName bound on the tapped canvas,
 * which may be null.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム画像タップイベント引数
    /// </summary>
    public class GameItemTapEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        public string ItemName { get; private set; }
        public GameItemTapEventArgs(string itemName)
        {
            this.ItemName = itemName;
        }
    }
}
