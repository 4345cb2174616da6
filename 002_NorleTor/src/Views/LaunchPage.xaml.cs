/*
 * Shows the launch screen where the user picks a scenario and then downloads, plays, deletes it or
 * opens its notes, drawing the selected scenario's thumbnail scaled into a SkiaSharp canvas. The
 * constructor builds the selector (a native Picker on iOS, a custom DropDownButton elsewhere),
 * binds the buttons to LaunchPageModel and wires click handlers that read the current choice
 * through getSelectedScenarioNo. The pushPageHandled flag is set before the download and menu
 * pages are pushed, and is cleared in this class only by HandlePagePopped, which also reloads the
 * list and reports the download result. refreshScenarioList keeps the selected scenario across
 * list reloads by detaching the selector's binding context while the model rebuilds its list.
 */
using NorleTor.ViewModels;
using SkiaSharp.Views.Maui;
using SkiaSharp;
using EscapeGameFrameWork2.Util;
using EscapeGameFrameWork2.CustomControl;
using Microsoft.Maui.Platform;

namespace NorleTor.Views;

public partial class LaunchPage : ContentPage
{
  /// <summary>
  /// ビューモデル
  /// </summary>
  private LaunchPageModel model;

  /// <summary>
  /// 選択シナリオ表示用ラベル
  /// </summary>
  private Label selectScenarioNoLabel;

  /// <summary>
  /// 選択シナリオ表示用ピッカー
  /// </summary>
  private Picker selectScenarioNoPicker;

  /// <summary>
  /// 選択シナリオ表示用ドロップダウンボタン
  /// </summary>
  private Views.Controls.DropDownButton selectScenarioNoDropDownButton;

  /// <summary>
  /// ページ移動中フラグ
  /// </summary>
  private bool pushPageHandled;

  /// <summary>
  /// タイマー
  /// </summary>
  private IDispatcherTimer timer;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="model">ビューモデル</param>
  public LaunchPage(LaunchPageModel model) {
    // ナビゲーションバー非表示 ⇒　スワイプによるピッカー展開用
    NavigationPage.SetHasNavigationBar(this, false);
    NavigationPage.SetHasBackButton(this, false);

    // Must run before anything below touches XAML-named elements such as SelectScenarioNoStack,
    // MainViewMessage and MenuButton, which rebuildSelectScenarioNoStack uses straight away.
    InitializeComponent();

    // ビューモデルの保持
    this.model = model;

    // 選択シナリオ表示用ピッカー構築
    rebuildSelectScenarioNoStack();
    // メニューボタン
    MenuButton.Source = ImageSource.FromFile("menuicon_black.png");

    // ボタン用ラベル
    DeleteButton.Text = NorleTor.Resources.Languages.AppResources.DeleteButtonText;
    NoteButton.Text   = NorleTor.Resources.Languages.AppResources.NoteButtonText;
    DlAndUzButton.Text = NorleTor.Resources.Languages.AppResources.DlAndUzButtonText;
    PlayButton.Text = NorleTor.Resources.Languages.AppResources.PlayButtonText;

    // ビューモデルバインド
    DeleteButton.BindingContext = model;
    // Any bindings declared on these buttons in XAML resolve against the view model from here on.
    NoteButton.BindingContext = model;
    DlAndUzButton.BindingContext = model;
    PlayButton.BindingContext = model;

    // シナリオ一覧更新
    refreshScenarioList();

    // ダウンロードボタン押下時処理
    DlAndUzButton.Clicked += async (s, e) => {
      // ページ遷移処理中
      if (pushPageHandled) {
        // 何もしない
        return;
      }
      // 選択シナリオ取得
      var selectedScenarioNo = getSelectedScenarioNo();
      // 選択したゲームシナリオがある
      if (selectedScenarioNo != null) {
        // ダウンロード許諾
        if (await DisplayAlert(
          NorleTor.Resources.Languages.AppResources.ConfirmText,
          string.Format(NorleTor.Resources.Languages.AppResources.DownloadConfirmStringFormat, selectedScenarioNo),
          NorleTor.Resources.Languages.AppResources.OkText,
          NorleTor.Resources.Languages.AppResources.CancelText)) {
          // ページ遷移開始
          pushPageHandled = true;
          // The flag stays true until HandlePagePopped runs on return, so further taps on the
          // download button during navigation return early.
          await Navigation.PushAsync(new DownloadProgressPage(App.CreateDownloadProgressPageModel(selectedScenarioNo)), false);
        }
      }
    };

    // 再生ボタン押下時処理
    PlayButton.Clicked += async (s, e) => {
      // 選択シナリオ取得
      var selectedScenarioNo = getSelectedScenarioNo();
      // 選択したゲームシナリオがある
      if (selectedScenarioNo != null) {
        // ゲームページへ遷移
        await Navigation.PushAsync(new StartupProgressPage(App.CreateStartupProgressPageModel(selectedScenarioNo)), false);
      }
    };

    // 削除ボタン押下時処理
    DeleteButton.Clicked += async (s, e) => {
      // 選択シナリオ取得
      var selectedScenarioNo = getSelectedScenarioNo();
      // 選択したゲームシナリオがある
      if (selectedScenarioNo != null) {
        // The directory removed comes from model.SelectedResourceBaseUri under AppDataDirectory,
        // not from selectedScenarioNo, which is only used in the messages.
        if (await DisplayAlert(
          NorleTor.Resources.Languages.AppResources.ConfirmText,
          string.Format(NorleTor.Resources.Languages.AppResources.DeleteConfirmStringFormat, selectedScenarioNo),
          NorleTor.Resources.Languages.AppResources.OkText,
          NorleTor.Resources.Languages.AppResources.CancelText)) {
          // 展開先リソースディレクトリ
          var resultAppDataPath = Path.Combine(FileSystem.Current.AppDataDirectory, model.SelectedResourceBaseUri);
          // リソースディレクトリ削除
          if (Directory.Exists(resultAppDataPath)) {
            // Recursive delete removes the directory with its contents; without true,
            // Directory.Delete throws on a non-empty directory.
            Directory.Delete(resultAppDataPath, true);
          }
          // 削除完了メッセージ
          await DisplayAlert(
            NorleTor.Resources.Languages.AppResources.ConfirmText,
            string.Format(NorleTor.Resources.Languages.AppResources.DeleteCompletedStringFormat, selectedScenarioNo),
            NorleTor.Resources.Languages.AppResources.OkText);
          // Notifies bindings to re-read the model's state now that the scenario's files are gone.
          model.RaisePropertyChanged();
        }
      }
    };

    // こぼれ話ボタン押下時処理
    NoteButton.Clicked += (s, e) => {
      // The page passes itself to NotePage along with the note model; PushAsync is not awaited, so
      // the handler returns at once.
      var selectedScenarioNo = getSelectedScenarioNo();
      // 選択したゲームシナリオがある
      if (selectedScenarioNo != null) {
        // ノートページ
        Navigation.PushAsync(new NotePage(App.CreateNotePageModel(selectedScenarioNo, false), this));
      }
    };
  }

  /// <summary>
  /// トップ画面メイン描画用キャンバスにサーフェス要求時処理
  /// </summary>
  /// <param name="sender">送信者</param>
  /// <param name="args">サーフェスイベント</param>
  public void MainView_PaintSurfaceRequired(object sender, SKPaintSurfaceEventArgs args) {
    // キャンバス取得
    var canvas = args.Surface.Canvas;
    // 描画クリア
    canvas.Clear();
    // 画面の横サイズ
    var canvasWidth = MainView.Width;
    // 画面の縦サイズ
    var canvasHeight = MainView.Height;
    // プラットフォームがAndroid，またはiOSの場合
    if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS) {
      // キャンバスの横サイズに変更
      canvasWidth = canvas.DeviceClipBounds.Width;
      // キャンバスの縦サイズに変更
      canvasHeight = canvas.DeviceClipBounds.Height;
    }
    // 画面比較（横）
    var widthDensity = (float)canvasWidth / Constants.IMAGE_PX_WIDTH;
    // 画面比較（縦）
    var heightDensity = (float)canvasHeight / Constants.IMAGE_PX_HEIGHT;
    // 横で拡張
    if (widthDensity > heightDensity) {
      // 拡張量
      MainView.Expand = heightDensity;
      // 起点X
      MainView.GameScreenOriginX = (float)canvasWidth / 2 - 512 * MainView.Expand;
      // 起点Y
      MainView.GameScreenOriginY = 0;
    }
    // 縦で拡張
    else {
      // 拡張量
      MainView.Expand = widthDensity;
      // 起点X
      MainView.GameScreenOriginX = 0;
      // 起点Y
      MainView.GameScreenOriginY = (float)canvasHeight / 2 - 288 * MainView.Expand;
    }
    // システム情報インターフェース取得
    var gameSystemInfo = DependencyService.Get<IGameSystemInfo>();
    // 画面比率
    var exchangeRatio = (float) gameSystemInfo.GetDpiScale();
    // キャンバス倍率
    canvas.Scale(exchangeRatio);

    // シナリオのサムネイルを重ねて表示
    using (Stream stream = Helper.ResourceHelper.GetStream(EscapeGameFrameWork2.Resource.GameResourceFileAttribute.SystemFileDir, model.SelectedThumbnailUri)) {
      // The .NET stream is wrapped for Skia decoding, and both are disposed once the bitmap is
      // drawn. On Android and iOS the size comes from DeviceClipBounds instead of MainView's Width
      // and Height, and the canvas was already scaled by the DPI factor from IGameSystemInfo.
      using (SKManagedStream skStream = new SKManagedStream(stream)) {
        // ビットマップ
        using SKBitmap bitMap = SKBitmap.Decode(skStream);
        // リソース範囲取得
        var sourceRect = new EscapeGameFrameWork2.Resource.GameImageRect() {
          X = 0,
          Y = 0,
          Width = 1024,
          Height = 576
        }.ToSKRect(MainView);

        // The rectangle is the destination, so the thumbnail is stretched into the 1024x576 game
        // area mapped through MainView. The 512 and 288 offsets above are half that size, which
        // centres the image: with Expand 0.5 on a 1000-wide canvas, the X origin is 500 - 256 =
        // 244.
        canvas.DrawBitmap(bitMap, sourceRect);
      }
    }
  }

  /// <summary>
  /// Appearing時処理
  /// </summary>
  protected override void OnAppearing() {
    // Invalidating here makes the thumbnail redraw whenever the page becomes visible again, for
    // example after a pushed page is popped.
    base.OnAppearing();
    // 再描画
    MainView.InvalidateSurface();
  }

  /// <summary>
  /// ポップ前処理
  /// </summary>
  public async void HandlePagePopped() {
    // シナリオ一覧を更新
    refreshScenarioList();
    // ページ遷移中フラグ
    pushPageHandled = false;
    // 状態更新用プロパティ変更通知
    model.RaisePropertyChanged();

    // ダウンロードから復帰
    if (model.IsDownloadProgress is true) {
      // ダウンロードから復帰
      model.IsDownloadProgress = false;
      // ダウンロードエラー状態
      if (model.IsDownloadError) {
        // IsDownloadProgress is cleared before any alert is awaited, so the result message is
        // shown once per return from the download page; IsDownloadError chooses which message it
        // is.
        await DisplayAlert(
          NorleTor.Resources.Languages.AppResources.ConfirmText,
          NorleTor.Resources.Languages.AppResources.DownloadFailedText,
          NorleTor.Resources.Languages.AppResources.OkText);
      }
      // ダウンロード完了状態
      else {
        await DisplayAlert(
          NorleTor.Resources.Languages.AppResources.ConfirmText,
          NorleTor.Resources.Languages.AppResources.DownloadCompletedText,
          NorleTor.Resources.Languages.AppResources.OkText);
      }
    }
  }

  /// <summary>
  /// シナリオ一覧を更新
  /// </summary>
  private void refreshScenarioList() {
    // 最新化前に選択中のシナリオを保持しておく
    var oldScenarioNo = model.SelectedScenario.No;
    // プラットフォームがWinUIの場合
    if (DeviceInfo.Platform == DevicePlatform.WinUI) {
      // On WinUI the list is reloaded and the previous scenario is restored by its No before the
      // whole selector is rebuilt.
      model.RefreshScenarioList();
      model.SetSelectedScenario(oldScenarioNo);
      // Rebuilding creates a new control bound to the reloaded list, and it also sets
      // MainViewMessage, so the return skips the branches below.
      rebuildSelectScenarioNoStack();
      return;
    }
    // iOS以外の場合
    if (selectScenarioNoPicker != null) {
      // Detaching first keeps the picker from writing an interim selection, such as null while its
      // items are swapped, back into SelectedScenario through its SelectedItem binding.
      selectScenarioNoPicker.BindingContext = null;
      model.RefreshScenarioList();
      // The old selection is restored before the context is reattached, so the picker picks up the
      // restored item when it rebinds.
      model.SetSelectedScenario(oldScenarioNo);
      selectScenarioNoPicker.BindingContext = model;
      // シナリオノートメッセージ表示
      MainViewMessage.Text = model.SelectedScenario.NoteText;
    }
    else if (selectScenarioNoDropDownButton != null) {
      // Same detach, reload, restore and reattach order as the picker branch, applied to the
      // drop-down control.
      selectScenarioNoDropDownButton.BindingContext = null;
      model.RefreshScenarioList();
      model.SetSelectedScenario(oldScenarioNo);
      selectScenarioNoDropDownButton.BindingContext = model;
      // シナリオノートメッセージ表示
      MainViewMessage.Text = model.SelectedScenario.NoteText;
    }
  }

  /// <summary>
  /// 選択シナリオ表示用ピッカー構築
  /// </summary>
  private void rebuildSelectScenarioNoStack() {
    // Clearing first keeps repeated rebuilds from stacking duplicate labels and selectors.
    SelectScenarioNoStack.Clear();
    // 選択シナリオ番号
    selectScenarioNoLabel = new Label {
      TextColor = Colors.White,
      VerticalTextAlignment = TextAlignment.Center,
      Text = NorleTor.Resources.Languages.AppResources.SelectScenarioNoLabelText
    };
    // The label always comes first, and the platform-specific selector is added after it.
    SelectScenarioNoStack.Add(selectScenarioNoLabel);

    // プラットフォームがiOSの場合
    if (DeviceInfo.Platform == DevicePlatform.iOS) {
      // iOS uses the native Picker, whose items display DisplayText from each list entry.
      selectScenarioNoPicker = new Picker {
        Title = NorleTor.Resources.Languages.AppResources.SelectScenarioNoLabelText,
        TextColor = Colors.Black,
        BackgroundColor = Colors.White,
        ItemDisplayBinding = new Binding("DisplayText"),
        VerticalOptions = LayoutOptions.Center
      };
      // ビューモデル設定, バインド設定（ピッカー）
      selectScenarioNoPicker.BindingContext = model;
      // Both the item list and the selected item are bound to the model, so selection changes flow
      // through SelectedScenario.
      selectScenarioNoPicker.SetBinding(Picker.ItemsSourceProperty, "ScenarioList");
      selectScenarioNoPicker.SetBinding(Picker.SelectedItemProperty, "SelectedScenario");
      // A new selection redraws the thumbnail, because the paint handler reads
      // model.SelectedThumbnailUri, and updates the note text, clearing it when nothing is
      // selected.
      selectScenarioNoPicker.SelectedIndexChanged += (s, e) => {
        // 再描画
        MainView.InvalidateSurface();
        // シナリオノートメッセージ表示
        if (model.SelectedScenario != null) {
          MainViewMessage.Text = model.SelectedScenario.NoteText;
        }
        else {
          MainViewMessage.Text = null;
        }
      };
      SelectScenarioNoStack.Add(selectScenarioNoPicker);
    }
    // iOS以外
    else {
      // On other platforms the custom DropDownButton is used, with its list height fixed at 300.
      selectScenarioNoDropDownButton = new Views.Controls.DropDownButton {
        Title = NorleTor.Resources.Languages.AppResources.SelectScenarioNoLabelText,
        TextColor = Colors.Black,
        BackgroundColor = Colors.White,
        DisplayMember = "DisplayText",
        VerticalOptions = LayoutOptions.Center,
        PickerHeightRequest = 300
      };
      // ビューモデル設定, バインド設定（ピッカー）
      selectScenarioNoDropDownButton.BindingContext = model;
      selectScenarioNoDropDownButton.SetBinding(Views.Controls.DropDownButton.ItemsSourceProperty, "ScenarioList");
      // CurrentItem plays the same role here as SelectedItem does for the iOS picker.
      selectScenarioNoDropDownButton.SetBinding(Views.Controls.DropDownButton.CurrentItemProperty, "SelectedScenario");
      // Each row in the list is a label bound to the entry's DisplayText.
      selectScenarioNoDropDownButton.ItemTemplate = new DataTemplate(() => {
        var label = new Label() {
          FontSize = 18,
          Padding = new Thickness(0, 5, 0, 5)
        };
        label.SetBinding(Label.TextProperty, "DisplayText");
        return label;
      });
      // ピッカーを開くイベント
      selectScenarioNoDropDownButton.OpenPickerEvent += (s, e) => {
        // ピッカーの幅を変更
        selectScenarioNoDropDownButton.PickerWidthRequest = selectScenarioNoLabel.Width * 2;
        // The list is sized to twice the label's current width when opened, and the ad view is
        // hidden while it is shown.
        selectScenarioNoDropDownButton.IsDisplayPickerControl = true;
        AdViewForLaunchPage.IsVisible = false;
      };
      // 選択対象を変更した場合
      selectScenarioNoDropDownButton.CurrentItemChanged += (s, e) => {
        // 再描画
        MainView.InvalidateSurface();
        // シナリオノートメッセージ表示
        if (model.SelectedScenario != null) {
          MainViewMessage.Text = model.SelectedScenario.NoteText;
        }
        else {
          MainViewMessage.Text = null;
        }
        // The ad view is shown again once a new item is chosen.
        AdViewForLaunchPage.IsVisible = true;
      };

      // Restores the ad view whenever the picker unloads, whether or not the item changed.
      selectScenarioNoDropDownButton.PickerUnloaded += (s, e) => {
        AdViewForLaunchPage.IsVisible = true;
      };

      SelectScenarioNoStack.Add(selectScenarioNoDropDownButton);
    }
    // シナリオノートメッセージ表示
    if (model != null) {
      // In the constructor the model is assigned before this runs, so the note text is shown from
      // the start.
      MainViewMessage.Text = model.SelectedScenario.NoteText;
    }
    // Forces a new layout pass after the stack's children were replaced.
    this.ForceLayout();
  }

  /// <summary>
  /// 選択シナリオフォルダ名取得
  /// </summary>
  /// <returns></returns>
  private string getSelectedScenarioNo() {
    // The selection is read from the on-screen control, not from the model; null means nothing is
    // selected, and every caller treats that as a no-op.
    string selectedScenarioNo = null;
    // プラットフォームがiOSの場合
    if (DeviceInfo.Platform == DevicePlatform.iOS) {
      // Returns null if the control for this platform has not been built yet.
      if (selectScenarioNoPicker == null) {
        return null;
      }
      // Also gives null when the selected item is not a LaunchPagePickerModel.
      selectedScenarioNo = (selectScenarioNoPicker.SelectedItem as LaunchPagePickerModel)?.No;
    }
    else {
      if (selectScenarioNoDropDownButton == null) {
        return null;
      }
      selectedScenarioNo = (selectScenarioNoDropDownButton.CurrentItem as LaunchPagePickerModel)?.No;
    }
    return selectedScenarioNo;
  }

  /// <summary>
  /// メニュー画面呼出用
  /// </summary>
  private void handleMenuButtonPushed() {
    // ボタン点滅
    execTimer(Constants.BUTTON_BLINK_MS,
      () => {
      // 点滅
      MenuButton.BackgroundColor = (Color)Resources["ButtonBlinkColor"];
    },
      (s, e) => {
      // The blink colour is set at once and reset after BUTTON_BLINK_MS. If a blink timer is
      // already running, execTimer skips both, but navigation below still goes ahead. Both the tap
      // handler and the Pressed handler lead here, and the flag set before pushing blocks a second
      // menu page until HandlePagePopped clears it.
      MenuButton.BackgroundColor = (Color)Resources["ButtonColor"];
    });
    // ページ遷移中
    if (pushPageHandled) {
      // 何もしない
      return;
    }
    // ページ遷移中フラグ（ポップイベントで戻す）
    pushPageHandled = true;
    // メニュー画面呼出
    Navigation.PushAsync(new MenuForLaunchPage(App.CreateMenuPageModel()));
  }

  /// <summary>
  /// メニューボタン押下処理（Windows向け）
  /// </summary>
  /// <param name="sender">送信者</param>
  /// <param name="args">イベント</param>
  private void OnTapGestureRecognizerTapped(object sender, TappedEventArgs args) {
    // メニュー画面呼出
    handleMenuButtonPushed();
  }

  /// <summary>
  /// 指定した時間でタイマーを実行する
  /// </summary>
  /// <param name="timeSpanMs">経過時間（ミリ秒）</param>
  /// <param name="preStartAct">タイマー開始前に実行するアクション</param>
  /// <param name="tickEvent">時間経過時に実行するイベント</param>
  private void execTimer(double timeSpanMs, Action preStartAct, EventHandler tickEvent) {
    // タイマー動作中
    if (timer != null && timer.IsRunning) {
      // 何もしない
      return;
    }
    // タイマー開始前処理
    preStartAct();
    // タイマー生成
    timer = Dispatcher.CreateTimer();
    // 制限時間設定
    timer.Interval = TimeSpan.FromMilliseconds(timeSpanMs);
    // タイマー停止命令
    timer.Tick += (s, e) => {
      // This stop handler is registered before tickEvent, so on the first tick the timer is
      // stopped and the caller's action then runs once.
      timer.Stop();
    };
    // タイムアップしたときの処理
    timer.Tick += tickEvent;
    // タイマー開始
    timer.Start();
  }

  /// <summary>
  /// メニューボタン描画用キャンバスにサーフェス要求時処理
  /// </summary>
  /// <param name="sender">送信者</param>
  /// <param name="args">サーフェスイベント</param>
  private void MenuButton_PaintSurfaceRequired(object sender, SKPaintSurfaceEventArgs args) {
    // Infoオブジェクト取得
    var info = args.Info;
    // Surfaceオブジェクト取得
    var surface = args.Surface;
    // Canvasオブジェクト取得
    var canvas = surface.Canvas;
    // 描画クリア
    canvas.Clear();
    // 画像ファイルを重ねて表示
    using (Stream stream = Helper.ResourceHelper.GetStream(EscapeGameFrameWork2.Resource.GameResourceFileAttribute.SystemFileDir, "Images.menuicon_black.png")) {
      // The menu icon is loaded from the system resource folder and decoded here, in the same way
      // as the scenario thumbnail.
      using (SKManagedStream skStream = new SKManagedStream(stream)) {
        using SKBitmap bitMap = SKBitmap.Decode(skStream);
        // ビットマップを画像タイプに合わせて
        var scale = Math.Min((float)info.Width / bitMap.Width, (float)info.Height / bitMap.Height);
        // Uniform scaling keeps the aspect ratio and centres the icon. For example, a 100x80
        // surface and a 50x50 bitmap give scale min(2, 1.6) = 1.6, a drawn size of 80x80, x = (100
        // - 80) / 2 = 10 and y = 0.
        var x = (info.Width - scale * bitMap.Width) / 2;
        var y = (info.Height - scale * bitMap.Height) / 2;
        // Continuing the example, the destination rectangle is (10, 0, 90, 80), so the icon fills
        // the surface's height and is centred across its width.
        var rect = new SKRect(x, y, x + scale * bitMap.Width, y + scale * bitMap.Height);
        canvas.DrawBitmap(bitMap, rect);
      }
    }
  }

  /// <summary>
  /// メニューボタン押下処理
  /// </summary>
  /// <param name="sender">送信者</param>
  /// <param name="e">イベント</param>
  private void MenuButton_Pressed(object sender, EventArgs e) {
    // メニュー画面呼出
    handleMenuButtonPushed();
  }
}
