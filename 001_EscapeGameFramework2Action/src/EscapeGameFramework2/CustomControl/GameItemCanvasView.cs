/*
 * Turns touch releases on an item canvas into single-tap, double-tap and double-tap-timeout
 * events, each carrying the item name. The first release raises SingleTapped and starts a one-shot
 * timer. A release while that timer runs stops it and raises DoubleTapped. If the timer expires
 * first, DoubleTapTimeout fires instead. So a double tap always raises SingleTapped before
 * DoubleTapped, and handlers must allow for that.
 */
using EscapeGameFrameWork2.Event;
using SkiaSharp.Views.Maui;
using System;

namespace EscapeGameFrameWork2.CustomControl
{
    /// <summary>
    /// アイテム画像のキャンバス。シングルタップ・ダブルタップを判定して通知する。
    /// </summary>
    public class GameItemCanvasView : GameCanvasView
    {
        public static readonly BindableProperty ItemNameProperty = BindableProperty.Create(nameof(ItemName), typeof(string), typeof(GameItemCanvasView), null);
        /// <summary>
        /// アイテム名
        /// </summary>
        public string ItemName { get => (string)GetValue(ItemNameProperty); set => SetValue(ItemNameProperty, value); }
        public static readonly BindableProperty DoubleTapTimeoutMsProperty = BindableProperty.Create(nameof(DoubleTapTimeoutMs), typeof(double), typeof(GameItemCanvasView), 250D);
        /// <summary>
        /// ダブルタップと判定する2回目のタップまでの時間（ミリ秒）
        /// </summary>
        public double DoubleTapTimeoutMs { get => (double)GetValue(DoubleTapTimeoutMsProperty); set => SetValue(DoubleTapTimeoutMsProperty, value); }
        /// <summary>
        /// シングルタップされた時
        /// </summary>
        public event EventHandler<GameItemTapEventArgs> SingleTapped;
        /// <summary>
        /// ダブルタップされた時
        /// </summary>
        public event EventHandler<GameItemTapEventArgs> DoubleTapped;
        /// <summary>
        /// シングルタップ後、ダブルタップされずに時間が過ぎた時
        /// </summary>
        public event EventHandler<GameItemTapEventArgs> DoubleTapTimeout;
        /// <summary>
        /// Created on the first single tap and reused afterwards. Null or stopped means no double
        /// tap is pending.
        /// </summary>
        private IDispatcherTimer doubleTapTimer;

        public GameItemCanvasView()
        {
            // SKCanvasView does not call OnTouch unless touch events are enabled.
            this.EnableTouchEvents = true;
        }

        protected override void OnTouch(SKTouchEventArgs e)
        {
            base.OnTouch(e);
            // Only releases count as taps. Press and move events are ignored here, though they are
            // still marked handled below.
            if (e.ActionType == SKTouchAction.Released)
            {
                if (doubleTapTimer != null && doubleTapTimer.IsRunning)
                {
                    doubleTapTimer.Stop();
                    DoubleTapped?.Invoke(this, new GameItemTapEventArgs(ItemName));
                }
                else
                {
                    SingleTapped?.Invoke(this, new GameItemTapEventArgs(ItemName));
                    startDoubleTapTimer();
                }
            }
            // Every touch is marked handled, including Pressed. SkiaSharp only keeps sending the
            // rest of a gesture when the press is handled, so without this the Released branch
            // would not be reached.
            e.Handled = true;
        }

        private void startDoubleTapTimer()
        {
            if (doubleTapTimer == null)
            {
                // The Tick handler is attached only once, when the timer is created. Attaching it
                // on every tap would raise DoubleTapTimeout several times per expiry.
                doubleTapTimer = this.Dispatcher.CreateTimer();
                doubleTapTimer.IsRepeating = false;
                doubleTapTimer.Tick += (s, e) =>
                {
                    doubleTapTimer.Stop();
                    DoubleTapTimeout?.Invoke(this, new GameItemTapEventArgs(ItemName));
                };
            }
            // The interval is read again on each single tap, so a changed DoubleTapTimeoutMs
            // applies from the next tap. The default is 250 ms.
            doubleTapTimer.Interval = TimeSpan.FromMilliseconds(DoubleTapTimeoutMs);
            doubleTapTimer.Start();
        }
    }
}
