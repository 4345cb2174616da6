/*
 * A freehand memo page: touch input builds SkiaSharp paths for each finger in one of three modes
 * (black pen, red pen, eraser), and the paint handler draws them over a bitmap that holds
 * everything already finished. When a stroke ends, the paint pass takes a snapshot of the whole
 * surface into that bitmap and drops the completed paths, so the bitmap is the memo's lasting
 * state. Saving writes the bitmap as PNG to the model's current page path. Page switches save
 * first and then raise a reload flag. The reload and snapshot flags are consumed only inside the
 * paint handler, so each request also invalidates the surface to force a repaint.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using EscapeGameFrameWork2;
using NorleTor.ViewModels;
using System.Collections.Generic;
using EscapeGameFrameWork2.Event;
using Effects=NorleTor.Effects;

namespace NorleTor.Views;

public partial class MemoPage : ContentPage
{
    private static readonly int BUTTON_ICON_MARGIN;

    private MemoPageModel model = null;

    /// <summary>
    /// Strokes still being drawn, keyed by touch Id so several fingers can draw separate strokes at
    /// once; a stroke moves to the completed list on release.
    /// </summary>
    private Dictionary<long, SKPath> inProgressWriteBlackPaths = new Dictionary<long, SKPath>();
    /// <summary>
    /// Completed strokes live here only until the next paint pass bakes them into the snapshot
    /// bitmap and clears the list.
    /// </summary>
    private List<SKPath> completedWriteBlackPaths = new List<SKPath>();

    private Dictionary<long, SKPath> inProgressWriteRedPaths = new Dictionary<long, SKPath>();
    private List<SKPath> completedWriteRedPaths = new List<SKPath>();

    private Dictionary<long, SKPath> inProgressErasePaths = new Dictionary<long, SKPath>();
    private List<SKPath> completedErasePaths = new List<SKPath>();

    private SKPaint writeBlackPaint = new SKPaint()
    {
        Style = SKPaintStyle.Stroke,
        Color = SKColors.Black,
        StrokeWidth = 10,
        StrokeCap = SKStrokeCap.Round,
        StrokeJoin = SKStrokeJoin.Round,
        BlendMode = SKBlendMode.SrcOver
    };

    private SKPaint writeRedPaint = new SKPaint()
    {
        Style = SKPaintStyle.Stroke,
        Color = SKColors.Red,
        StrokeWidth = 10,
        StrokeCap = SKStrokeCap.Round,
        StrokeJoin = SKStrokeJoin.Round,
        BlendMode = SKBlendMode.SrcOver
    };

    /// <summary>
    /// The Src blend mode with a transparent colour replaces pixels instead of blending over them,
    /// so eraser strokes punch transparent holes through anything drawn earlier in the same pass,
    /// including the snapshot bitmap. The eraser is five times wider than the pens.
    /// </summary>
    private SKPaint erasePaint = new SKPaint()
    {
        Style = SKPaintStyle.Stroke,
        Color = SKColors.Transparent,
        StrokeWidth = 50,
        StrokeCap = SKStrokeCap.Round,
        StrokeJoin = SKStrokeJoin.Round,
        BlendMode = SKBlendMode.Src 
    };


    /// <summary>
    /// Set when a stroke is released; the next paint pass clears it after copying the surface into
    /// the snapshot bitmap.
    /// </summary>
    private bool isTakeSnapshotRequired = false; 
    /// <summary>
    /// Set when the page changes or is cleared; the next paint pass throws away the bitmap and
    /// decodes it again from the current page file.
    /// </summary>
    private bool isFileReloadRequired = false;

    /// <summary>
    /// The accumulated memo image in canvas pixels. It is disposed each time it is replaced, and it
    /// is null when the page has no file and nothing has been drawn.
    /// </summary>
    private SKBitmap currentMemoSnapshotBitmap = null;

    /// <summary>
    /// Used only for the trash button blink; execTimer refuses to start another one while this one
    /// is running.
    /// </summary>
    private Microsoft.Maui.Dispatching.IDispatcherTimer timer = null;

    public MemoPage(MemoPageModel model)
	{
		NavigationPage.SetHasNavigationBar(this, false);
        NavigationPage.SetHasBackButton(this,false);
        InitializeComponent();

        MemoPageStack.BackgroundColor = model.BackgroundColor;
        MemoToolStack.BackgroundColor = model.InnerColor;
        MemoToolAndAreaSeparator.Color = model.BackgroundColor;
        BackToMainButton.TextColor = model.ButtonTextColor;
        BackToMainButton.BackgroundColor = model.ButtonColor;

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var pagePicker = new Picker()
            {
                Title = NorleTor.Resources.Languages.AppResources.SelectScenarioNoLabelText,
                TextColor = model.ButtonTextColor,
                BackgroundColor = model.ButtonColor,
                ItemDisplayBinding = new Binding("DisplayText"),
                VerticalOptions = LayoutOptions.Center,
            };
            pagePicker.BindingContext = model;
            pagePicker.SetBinding(Picker.ItemsSourceProperty, "PageList");
            pagePicker.SetBinding(Picker.SelectedItemProperty, "SelectedPage");
            // The current drawing is saved when the picker opens, before the selection can change,
            // because both saving and reloading use model.CurrentPageFilePath.
            pagePicker.Focused += (s, e) =>
            {
                SaveCurrentPageMemo();
            };
            pagePicker.SelectedIndexChanged += (s, e) =>
            {
                reloadCurrentPageMemo();
            };
            MemoToolStack.Add(pagePicker);
        }
        else
        {
            var pageDropDownButton = new Views.Controls.DropDownButton()
            {
                Title = NorleTor.Resources.Languages.AppResources.MemoPageTitleText,
                TextColor = model.ButtonTextColor,
                BackgroundColor = model.ButtonColor,
                DisplayMember = "DisplayText",
                VerticalOptions = LayoutOptions.Center,
                PickerHeightRequest = 300,
            };
            pageDropDownButton.ItemTemplate = new DataTemplate(() =>
            {
                var l = new Label()
                {
                    FontSize = 18,
                    Padding = new Thickness(0, 5, 0, 5),
                };
                l.SetBinding(Label.TextProperty, "DisplayText");
                return l;
            });
            pageDropDownButton.BindingContext = model;
            pageDropDownButton.SetBinding(Views.Controls.DropDownButton.ItemsSourceProperty, "PageList");
            pageDropDownButton.SetBinding(Views.Controls.DropDownButton.CurrentItemProperty, "SelectedPage");
            pageDropDownButton.OpenPickerEvent += (s, e) =>
            {
                SaveCurrentPageMemo();
                // The drop-down list is made twice as wide as the button each time it opens.
                pageDropDownButton.PickerWidthRequest = pageDropDownButton.Width * 2;
                pageDropDownButton.IsDisplayPickerControl = true;
            };
            pageDropDownButton.CurrentItemChanged += (s, e) =>
            {
                reloadCurrentPageMemo();
            };
            MemoToolStack.Add(pageDropDownButton);
        }

        this.model = model;
        this.BindingContext = this.model;

        // This only raises the reload flag; the file is read on the first paint pass, which needs
        // the model field assigned just above.
        reloadCurrentPageMemo();


        BackToMainButton.Text = NorleTor.Resources.Languages.AppResources.BackToMainButtonText;
        BackToMainButton.Clicked += (s, e) =>
        {
            Navigation.PopAsync();
        };

        WriteBlackButton.Clicked += (s, e) =>
        {
            updateBrushStatus(PaintModeType.WriteBlack);
        };

        WriteRedButton.Clicked += (s, e) =>
        {
            updateBrushStatus(PaintModeType.WriteRed);
        };

        EraseButton.Clicked += (s, e) =>
        {
            updateBrushStatus(PaintModeType.Erase);
        };

        TrashButton.Source = ImageSource.FromFile("trash.png");
        TrashButton.Clicked += async (s, e) =>
        {
            // The button turns black at once and back to white when the timer ticks after
            // BUTTON_BLINK_MS. The confirm dialog does not wait for the blink.
            execTimer(Constants.BUTTON_BLINK_MS,
                () =>
                {
                    TrashButton.BackgroundColor = Colors.Black;
                },
                (s,e) =>
                {
                    TrashButton.BackgroundColor = Colors.White;
                }
            );
            if (await DisplayAlert(
                        NorleTor.Resources.Languages.AppResources.ConfirmText, 
                        NorleTor.Resources.Languages.AppResources.ClearAllConfirmText, 
                        NorleTor.Resources.Languages.AppResources.OkText, 
                        NorleTor.Resources.Languages.AppResources.CancelText))
            {
                // After the file is deleted, the reload finds no file, so the bitmap stays null
                // and the page shows empty.
                if (System.IO.File.Exists(this.model.CurrentPageFilePath))
                {
                    System.IO.File.Delete(this.model.CurrentPageFilePath);
                }
                reloadCurrentPageMemo();
            }
        };

        // Applies the mode kept in the model so the button icons match it when the page opens.
        updateBrushStatus(model.SelectedPaintMode);

        // Memoのキャンバスに対するTouchEffect処理
        var effect = new Effects.GamePlatformTouchEffect() { Capture = true };
        // The effect is attached to the grid around the canvas; the locations it reports are
        // converted to canvas pixels by ConvertToPixel.
        effect.TouchAction += MemoView_OnTouchEffectAction;
        MemoAreaGrid.Effects.Add(effect);
    }


    /// <summary>
    /// All three icons are reset to off and only the selected one is turned on. The mode is also
    /// stored in the model, where the touch handler reads it to pick which dictionary a stroke goes
    /// into.
    /// </summary>
    void updateBrushStatus(PaintModeType selectedMode)
    {
        WriteBlackButton.Source = ImageSource.FromFile("writeblack_off.png");
        WriteRedButton.Source = ImageSource.FromFile("writered_off.png");
        EraseButton.Source = ImageSource.FromFile("erase_off.png");

        model.SelectedPaintMode = selectedMode;
        switch (selectedMode)
        {
            case PaintModeType.WriteBlack:
                WriteBlackButton.Source = ImageSource.FromFile("writeblack_on.png");
                break;

            case PaintModeType.WriteRed:
                WriteRedButton.Source = ImageSource.FromFile("writered_on.png");
                break;

            case PaintModeType.Erase:
                EraseButton.Source = ImageSource.FromFile("erase_on.png");
                break;
        }
    }
    
    /// <summary>
    /// Memoキャンバスに対するタッチイベントを処理する。
    /// </summary>
    /// <param name="sender">イベント送出者</param>
    /// <param name="args">イベント引数</param>
    private void MemoView_OnTouchEffectAction(object sender, GameTouchActionEventArgs args)
    {
        // Every action type looks only in the dictionary for the currently selected mode.
        switch (args.Type)
        {
            case GameTouchActionType.Pressed:
                // 1つの指の検出につき Pressed, Moved, Released/Cancelled の順番に呼ばれてくるとは限らない。
                // Pressed が複数回連続して呼ばれてくることがある
                switch (model.SelectedPaintMode)
                {
                    case PaintModeType.WriteBlack:
                        // A repeated Pressed for an Id that is already drawing is ignored, so the
                        // stroke keeps its first starting point.
                        if (!inProgressWriteBlackPaths.ContainsKey(args.Id))
                        {
                            SKPath path = new SKPath();
                            path.MoveTo(ConvertToPixel(args.Location));
                            inProgressWriteBlackPaths.Add(args.Id, path);
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.WriteRed:
                        if (!inProgressWriteRedPaths.ContainsKey(args.Id))
                        {
                            SKPath path = new SKPath();
                            path.MoveTo(ConvertToPixel(args.Location));
                            inProgressWriteRedPaths.Add(args.Id, path);
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.Erase:
                        if (!inProgressErasePaths.ContainsKey(args.Id))
                        {
                            SKPath path = new SKPath();
                            path.MoveTo(ConvertToPixel(args.Location));
                            inProgressErasePaths.Add(args.Id, path);
                            MemoView.InvalidateSurface();
                        }
                        break;
                }
                break;
            case GameTouchActionType.Moved:
                // 1つの指の検出につき Pressed, Moved, Released/Cancelled の順番に呼ばれてくるとは限らない。
                switch (model.SelectedPaintMode)
                {
                    case PaintModeType.WriteBlack:
                        // A Moved event for an Id that never had a Pressed is ignored and does not
                        // start a stroke.
                        if (inProgressWriteBlackPaths.ContainsKey(args.Id))
                        {
                            inProgressWriteBlackPaths[args.Id].LineTo(ConvertToPixel(args.Location));
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.WriteRed:
                        if (inProgressWriteRedPaths.ContainsKey(args.Id))
                        {
                            inProgressWriteRedPaths[args.Id].LineTo(ConvertToPixel(args.Location));
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.Erase:
                        if (inProgressErasePaths.ContainsKey(args.Id))
                        {
                            inProgressErasePaths[args.Id].LineTo(ConvertToPixel(args.Location));
                            MemoView.InvalidateSurface();
                        }
                        break;
                }
                break;
            case GameTouchActionType.Released:
                switch (model.SelectedPaintMode)
                {
                    case PaintModeType.WriteBlack:
                        // Release only moves the path to the completed list and requests a
                        // snapshot; the path is drawn once more and then baked into the bitmap.
                        if (inProgressWriteBlackPaths.ContainsKey(args.Id))
                        {
                            completedWriteBlackPaths.Add(inProgressWriteBlackPaths[args.Id]);
                            inProgressWriteBlackPaths.Remove(args.Id);
                            requireTakeSnapshot();
                        }
                        break;
                    case PaintModeType.WriteRed:
                        if (inProgressWriteRedPaths.ContainsKey(args.Id))
                        {
                            completedWriteRedPaths.Add(inProgressWriteRedPaths[args.Id]);
                            inProgressWriteRedPaths.Remove(args.Id);
                            requireTakeSnapshot();
                        }
                        break;
                    case PaintModeType.Erase:
                        if (inProgressErasePaths.ContainsKey(args.Id))
                        {
                            completedErasePaths.Add(inProgressErasePaths[args.Id]);
                            inProgressErasePaths.Remove(args.Id);
                            requireTakeSnapshot();
                        }
                        break;

                }
                break;
            case GameTouchActionType.Cancelled:
                switch (model.SelectedPaintMode)
                {
                    case PaintModeType.WriteBlack:
                        // Cancel drops the stroke without keeping it; the repaint removes it from
                        // the screen.
                        if (inProgressWriteBlackPaths.ContainsKey(args.Id))
                        {
                            inProgressWriteBlackPaths.Remove(args.Id);
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.WriteRed:
                        if (inProgressWriteRedPaths.ContainsKey(args.Id))
                        {
                            inProgressWriteRedPaths.Remove(args.Id);
                            MemoView.InvalidateSurface();
                        }
                        break;
                    case PaintModeType.Erase:
                        if (inProgressErasePaths.ContainsKey(args.Id))
                        {
                            inProgressErasePaths.Remove(args.Id);
                            MemoView.InvalidateSurface();
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The drawing order is: clear, reload if flagged, bitmap, black strokes, red strokes, eraser
    /// strokes. Because eraser paths come last, they erase both colours and the bitmap underneath.
    /// </summary>
    private void MemoView_PaintSurfaceRequired(object sender, SKPaintSurfaceEventArgs args)
    {
        SKCanvas canvas = args.Surface.Canvas;
        canvas.Clear();

        if (isFileReloadRequired)
        {
            // The old bitmap is released before decoding, so a missing file leaves the page empty
            // rather than showing the previous page.
            currentMemoSnapshotBitmap?.Dispose();
            currentMemoSnapshotBitmap = null;
            isFileReloadRequired= false;
            if (System.IO.File.Exists(model.CurrentPageFilePath))
            {
                using var stream = System.IO.File.OpenRead(model.CurrentPageFilePath);
                using SKManagedStream skstream = new SKManagedStream(stream);
                // Any exception while decoding is swallowed; the bitmap then stays null and the
                // page shows empty.
                try
                {
                    currentMemoSnapshotBitmap = SKBitmap.Decode(skstream);
                }
                catch
                {
                }
            }
        }

        if (currentMemoSnapshotBitmap != null)
        {
            // Drawn unscaled at the origin. The bitmap came from a snapshot of this surface, so it
            // matches the canvas pixel size as long as that size has not changed.
            canvas.DrawBitmap(currentMemoSnapshotBitmap, 0, 0);
        }


        foreach (SKPath path in completedWriteBlackPaths)
            canvas.DrawPath(path, writeBlackPaint);
        foreach (SKPath path in inProgressWriteBlackPaths.Values)
            canvas.DrawPath(path, writeBlackPaint);


        foreach (SKPath path in completedWriteRedPaths)
            canvas.DrawPath(path, writeRedPaint);
        foreach (SKPath path in inProgressWriteRedPaths.Values)
            canvas.DrawPath(path, writeRedPaint);

        foreach (SKPath path in completedErasePaths)
            canvas.DrawPath(path, erasePaint);
        foreach (SKPath path in inProgressErasePaths.Values)
            canvas.DrawPath(path, erasePaint);

        // The snapshot includes in-progress strokes of fingers still down. Those stay in their
        // dictionaries and are drawn again over the bitmap in later passes, in the same place.
        if (isTakeSnapshotRequired)
        {
            isTakeSnapshotRequired = false;

            // Pending draw commands are flushed so the snapshot contains every path drawn above.
            canvas.Flush();
            using (SKImage image = args.Surface.Snapshot())
            {
                currentMemoSnapshotBitmap?.Dispose();
                currentMemoSnapshotBitmap = SKBitmap.FromImage(image);
            }

            // The completed paths are now part of the bitmap, so they are cleared to avoid drawing
            // them twice.
            clearPathInfo();
        }
    }

    public void SaveCurrentPageMemo()
    {
        // Nothing is written when there is no bitmap. Strokes not yet released are never saved,
        // because only the snapshot is encoded.
        if (currentMemoSnapshotBitmap != null)
        {
            // FileMode.Create replaces any existing file for this page.
            using var stream = new System.IO.FileStream(model.CurrentPageFilePath,System.IO.FileMode.Create);

            using SKImage image = SKImage.FromBitmap(currentMemoSnapshotBitmap);
            using SKData data = image.Encode(SKEncodedImageFormat.Png, 100);
            data.SaveTo(stream);
        }
    }

    /// <summary>
    /// Only raises the flag and asks for a repaint; the file is read during the next paint pass.
    /// </summary>
    private void reloadCurrentPageMemo()
    {
        isFileReloadRequired = true;
        MemoView.InvalidateSurface();
    }

    /// <summary>
    /// Same pattern as the reload: the snapshot can only be taken inside the paint handler, where
    /// the surface is available.
    /// </summary>
    private void requireTakeSnapshot()
    {
        isTakeSnapshotRequired = true;
        MemoView.InvalidateSurface();
    }

    private void clearPathInfo()
    {
        // 描画中のパスは指が離れるまで残す
        completedWriteBlackPaths.Clear();
        completedWriteRedPaths.Clear();
        completedErasePaths.Clear();
    }

    /// <summary>
    /// 絶対座標をキャンバスの座標への変換する
    /// </summary>
    /// <param name="pt">絶対座標</param>
    /// <returns>キャンバスの座標</returns>
    private SKPoint ConvertToPixel(Microsoft.Maui.Graphics.Point pt)
    {
        // Scales view units to canvas pixels on each axis. For example, a view 400 units wide on a
        // canvas 1200 pixels wide maps a touch at x = 100 to pixel 300.
        return new SKPoint((float)(MemoView.CanvasSize.Width * pt.X / MemoView.Width),
                           (float)(MemoView.CanvasSize.Height * pt.Y / MemoView.Height));
    }

    private void execTimer(double timeSpanMs, System.Action preStartAct, EventHandler tickEvent)
    {
        // If a blink is still running, the call returns without running preStartAct, so repeated
        // taps do not restart or stack blinks.
        if (timer != null && timer.IsRunning) return;

        preStartAct();

        // A new timer is created on each call and replaces the reference to the previous, stopped
        // one.
        timer = this.Dispatcher.CreateTimer();

        timer.Interval = TimeSpan.FromMilliseconds(timeSpanMs);
        // This handler is added before tickEvent and stops the timer, so the timer fires once and
        // tickEvent runs once.
        timer.Tick += (s, e) =>
        {
            timer.Stop();
        };
        timer.Tick += tickEvent;
        timer.Start();
    }
}
