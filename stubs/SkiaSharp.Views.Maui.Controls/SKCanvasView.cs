// Stand-in for SkiaSharp.Views.Maui.Controls (the platform views and renderer), because NuGet does not serve that package here.
// The view paints into an offscreen SKSurface of its pixel size and keeps a snapshot of the result; touches arrive through DeliverTouch.
using SkiaSharp;

namespace SkiaSharp.Views.Maui
{
    /// <summary>PaintSurface イベントの引数（描画先サーフェスとその情報）</summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    /// <summary>タッチの種類</summary>
    public enum SKTouchAction
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited,
        WheelChanged,
    }

    /// <summary>Touch イベントの引数（位置はピクセル単位）</summary>
    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        public long Id { get; }

        public SKTouchAction ActionType { get; }

        public SKPoint Location { get; }

        public bool InContact { get; }

        public bool Handled { get; set; }
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    using SkiaSharp.Views.Maui;

    /// <summary>SkiaSharp で描画するビュー（オフスクリーンのサーフェスに描画する）</summary>
    public class SKCanvasView : View
    {
        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        private bool painting;

        public SKCanvasView()
        {
            SizeChanged += (s, e) => InvalidateSurface();
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents
        {
            get => (bool)GetValue(EnableTouchEventsProperty);
            set => SetValue(EnableTouchEventsProperty, value);
        }

        /// <summary>最後に描画したサーフェスのピクセルサイズ</summary>
        public SKSize CanvasSize { get; private set; }

        /// <summary>最後に描画した結果の画像</summary>
        public SKImage LastSnapshot { get; private set; }

        /// <summary>表示中で大きさがあれば、いま描画し直す（描画中の呼び出しは無視する）</summary>
        public void InvalidateSurface()
        {
            // SkiaSharp's view only asks its platform handler to redraw later. This stub paints at
            // once on the caller's thread, into a new surface sized from Width, Height and display
            // density, and keeps a snapshot.
            if (painting || !IsVisible || !(Width > 0) || !(Height > 0))
                return;
            var density = Density();
            var info = new SKImageInfo(Math.Max(1, (int)Math.Round(Width * density)), Math.Max(1, (int)Math.Round(Height * density)));
            painting = true;
            try
            {
                using var surface = SKSurface.Create(info);
                if (surface == null)
                    return;
                CanvasSize = new SKSize(info.Width, info.Height);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                var old = LastSnapshot;
                LastSnapshot = surface.Snapshot();
                old?.Dispose();
            }
            finally
            {
                painting = false;
            }
        }

        /// <summary>最後に描画した結果を PNG で書き出す</summary>
        public void SaveSnapshotPng(string path)
        {
            if (LastSnapshot == null)
                throw new InvalidOperationException("The view has not been painted yet.");
            using var data = LastSnapshot.Encode(SKEncodedImageFormat.Png, 100);
            using var stream = File.Create(path);
            data.SaveTo(stream);
        }

        /// <summary>プラットフォームと同じようにタッチ（ピクセル単位）を渡す。処理済みなら true</summary>
        public bool DeliverTouch(long id, SKTouchAction action, SKPoint locationInPixels, bool inContact = true)
        {
            if (!EnableTouchEvents)
                return false;
            var e = new SKTouchEventArgs(id, action, locationInPixels, inContact);
            OnTouch(e);
            return e.Handled;
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected virtual void OnTouch(SKTouchEventArgs e) => Touch?.Invoke(this, e);

        private static double Density()
        {
            try
            {
                var d = DeviceDisplay.Current.MainDisplayInfo.Density;
                return d > 0 ? d : 1;
            }
            catch
            {
                return 1;
            }
        }
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    /// <summary>MauiAppBuilder に SkiaSharp を組み込む（net10.0 には登録するプラットフォームハンドラがない）</summary>
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// SkiaSharp's UseSkiaSharp registers its view handlers with the builder; this one
        /// registers nothing and returns the builder unchanged.
        /// </summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
