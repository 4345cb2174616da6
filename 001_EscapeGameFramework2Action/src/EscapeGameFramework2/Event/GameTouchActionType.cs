/*
 * Kinds of touch action, named like SkiaSharp's SKTouchAction values.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// タッチ操作種別
    /// </summary>
    public enum GameTouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited
    }
}
