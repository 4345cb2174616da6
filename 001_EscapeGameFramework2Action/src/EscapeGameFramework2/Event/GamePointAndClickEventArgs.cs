/*
 * Click event data whose Position is already in game-image coordinates, as computed by
 * GameMainCanvasView, not in canvas pixels.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// ポイントアンドクリックイベント引数
    /// </summary>
    public class GamePointAndClickEventArgs : EventArgs
    {
        /// <summary>
        /// ゲーム画像（1024x576）上のクリック位置
        /// </summary>
        public Microsoft.Maui.Graphics.Point Position { get; private set; }
        public GamePointAndClickEventArgs(Microsoft.Maui.Graphics.Point position)
        {
            this.Position = position;
        }
    }
}
