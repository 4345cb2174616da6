using SkiaSharp.Views.Maui.Controls;

namespace EscapeGameFrameWork2.CustomControl
{
    /// <summary>
    /// ゲーム画像（1024x576）を描画するキャンバス
    /// </summary>
    public class GameCanvasView : SKCanvasView
    {
        /// <summary>
        /// ゲーム画像からキャンバスへの拡大率
        /// </summary>
        public double Expand { get; set; } = 1;
        /// <summary>
        /// キャンバス上のゲーム画面の描画原点X
        /// </summary>
        public double GameScreenOriginX { get; set; }
        /// <summary>
        /// キャンバス上のゲーム画面の描画原点Y
        /// </summary>
        public double GameScreenOriginY { get; set; }
    }
}
