/*
 * Touch event data holding a touch id, the kind of touch action and the touch location, all fixed
 * at construction and read-only afterwards. The action kinds come from GameTouchActionType, whose
 * names match SkiaSharp's touch actions.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// タッチ操作イベント引数
    /// </summary>
    public class GameTouchActionEventArgs : EventArgs
    {
        /// <summary>
        /// タッチID
        /// </summary>
        public long Id { get; private set; }
        /// <summary>
        /// タッチ操作種別
        /// </summary>
        public GameTouchActionType Type { get; private set; }
        /// <summary>
        /// タッチ位置
        /// </summary>
        public Microsoft.Maui.Graphics.Point Location { get; private set; }
        public GameTouchActionEventArgs(long id, GameTouchActionType type, Microsoft.Maui.Graphics.Point location)
        {
            this.Id = id;
            this.Type = type;
            this.Location = location;
        }
    }
}
