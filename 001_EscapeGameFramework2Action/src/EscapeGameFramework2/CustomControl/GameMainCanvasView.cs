/*
 * Converts touch releases on the main canvas into positions on the 1024x576 game image and raises
 * PointAndClicked with them.
 */
using EscapeGameFrameWork2.Event;
using SkiaSharp.Views.Maui;
using System;

namespace EscapeGameFrameWork2.CustomControl
{
    /// <summary>
    /// メイン画面のキャンバス。タッチされた位置をゲーム画像上の座標にして通知する。
    /// </summary>
    public class GameMainCanvasView : GameCanvasView
    {
        /// <summary>
        /// ゲーム画像がクリックされた時
        /// </summary>
        public event EventHandler<GamePointAndClickEventArgs> PointAndClicked;

        public GameMainCanvasView()
        {
            this.EnableTouchEvents = true;
        }

        protected override void OnTouch(SKTouchEventArgs e)
        {
            base.OnTouch(e);
            if (e.ActionType == SKTouchAction.Released)
            {
                // Reverses GameImageRect.ToSKRect by subtracting the origin and then dividing by
                // Expand. Example: origin X 100, Expand 2 and touch X 300 give 100. Touches
                // outside the drawn image give values below 0 or beyond the image size.
                Point position = new Point((e.Location.X - GameScreenOriginX) / Expand, (e.Location.Y - GameScreenOriginY) / Expand);
                PointAndClicked?.Invoke(this, new GamePointAndClickEventArgs(position));
            }
            e.Handled = true;
        }
    }
}
