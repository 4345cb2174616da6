/*
 * Platform code calls OnTouch with a position in the element's own coordinates. The effect then
 * raises TouchAction with the element as sender, dropping moves outside the element's bounds
 * unless Capture is set.
 */
using EscapeGameFrameWork2.Event;
using Microsoft.Maui.Controls.Platform;

namespace NorleTor.Effects
{
    /// <summary>
    /// タッチ効果のプラットフォーム処理クラス（GameTouchEffect の実体）
    /// </summary>
    public class GamePlatformTouchEffect : PlatformEffect
    {
        /// <summary>
        /// 要素の外に出たタッチも追跡し続けるかどうか
        /// </summary>
        public bool Capture { get; set; }

        /// <summary>
        /// タッチ操作があった時
        /// </summary>
        public event EventHandler<GameTouchActionEventArgs> TouchAction;

        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }

        /// <summary>
        /// プラットフォームから要素上のタッチ（要素の座標）を受け取り、通知する。
        /// </summary>
        public void OnTouch(long id, GameTouchActionType type, Point location)
        {
            // When Element is not a VisualElement, element stays null and no bounds check is made,
            // so every move is passed on.
            VisualElement element = Element as VisualElement;
            // キャプチャしない場合、要素の外での移動は通知しない
            if (!Capture && type == GameTouchActionType.Moved && element != null && !new Rect(0, 0, element.Width, element.Height).Contains(location)) { return; }
            // For example, with Capture off on a 100×50 element, a Moved at (120, 10) is dropped,
            // while other action types at that point are still raised.
            TouchAction?.Invoke(Element, new GameTouchActionEventArgs(id, type, location));
        }
    }
}
