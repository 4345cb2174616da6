/*
 * A rectangle on the 1024x576 game image, read from XML attributes, with its conversion to canvas
 * coordinates.
 */
using EscapeGameFrameWork2.CustomControl;
using SkiaSharp;
using System.Xml.Serialization;

namespace EscapeGameFrameWork2.Resource
{
    /// <summary>
    /// ゲーム画像（1024x576）上の矩形
    /// </summary>
    public class GameImageRect
    {
        [XmlAttribute]
        public float X { get; set; }
        [XmlAttribute]
        public float Y { get; set; }
        [XmlAttribute]
        public float Width { get; set; }
        [XmlAttribute]
        public float Height { get; set; }

        /// <summary>
        /// キャンバスの拡大率と描画原点でキャンバス上の矩形に変換する。
        /// </summary>
        public SKRect ToSKRect(GameCanvasView view)
        {
            // Scales by Expand and then shifts by the origin, the inverse of the touch mapping in
            // GameMainCanvasView. Example: X 10, Expand 1.5 and origin X 20 give left 35.
            float left = (float)(view.GameScreenOriginX + X * view.Expand);
            float top = (float)(view.GameScreenOriginY + Y * view.Expand);
            return new SKRect(left, top, left + (float)(Width * view.Expand), top + (float)(Height * view.Expand));
        }
    }
}
