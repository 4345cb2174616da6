/*
 * Runs the main play screen of the escape game. It builds a GameManager from the page model's
 * scenario, images, audio and hints. It wires the manager's events to redraws of the SkiaSharp
 * game canvas and the item list, and turns direction buttons, canvas clicks and item taps into
 * GameManager requests. The pickupHandledItemName field and one dispatcher timer, shared by the
 * button blinks and the item double-tap window, link the first tap that selects an item to the
 * second tap that picks it up. Start, load, reset and end events switch the hint, memo, save and
 * item controls on and off through the model. HandlePagePopped carries out whatever request a
 * sub-page left in model.RequestFlag, and hints are rationed per scenario through
 * RefferedHintManager, with an interstitial ad refilling the allowance.
 */
using EscapeGameFrameWork2.CustomControl;
using EscapeGameFrameWork2.Event;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Util;
using NorleTor.Helper;
using NorleTor.Helpler;
using NorleTor.Models;
using NorleTor.Resources.Languages;
using NorleTor.ViewModels;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Plugin.Maui.Audio;
using Plugin.MauiMTAdmob;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace NorleTor.Views
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Page model passed to the constructor; it supplies the scenario, resources, colours and
        /// file paths, and holds the enable flags and RequestFlag that other pages and this page
        /// share.
        /// </summary>
        private MainPageModel model;
        /// <summary>
        /// Created lazily on the first memo button press and reused for every later MemoPage, so
        /// memo state persists for the life of this page.
        /// </summary>
        private MemoPageModel memoPageModel;
        /// <summary>
        /// Game engine for this page, created in the constructor; every view update in this class
        /// is driven by its events. Dispose sets it to null.
        /// </summary>
        private EscapeGameFrameWork2.GameManager gameMgr;
        /// <summary>
        /// Tracks which hints have been viewed and how many more may be viewed for
        /// model.ScenarioNo; the hint dialogs read and save it.
        /// </summary>
        private RefferedHintManager refHintMgr;
        /// <summary>
        /// Set when a memo or menu page is pushed so that repeated taps cannot push a second page;
        /// HandlePagePopped clears it.
        /// </summary>
        private bool pushPageHandled;
        /// <summary>
        /// One view model per fixed item slot, rebuilt by buildItemListView; updateItemListStatus
        /// indexes it by position in acquisition order.
        /// </summary>
        private List<ItemCollectionViewModel> itemVmList;
        /// <summary>
        /// The only timer execTimer runs; while it is running, further execTimer calls are ignored.
        /// </summary>
        private IDispatcherTimer timer;
        private List<GameItemStatusChangeEventHandler> itemViewStatusHandlers = new List<GameItemStatusChangeEventHandler>(); // アイテム表示領域ごとのステータス更新ハンドラ

        public const int ITEM_VIEW_SCROLL_TIMEOUT_MS = 200; // 上下スワイプアニメーションの時間（ミリ秒）

        // ゲーム画面上のアイテムイメージ更新条件
        private readonly Color ITEM_UNACQUIRED_INNER_COLOR = Colors.Silver; // 未取得時の内枠背景色
        private readonly Color ITEM_ACQUIRED_INNER_COLOR = Colors.Black;    // 取得済みの内枠背景色
        /// <summary>
        /// updateItemListStatus writes these colours into the slot view model, and the item
        /// template binds them to the unit, border and inner frames it nests around each item
        /// image.
        /// </summary>
        private readonly Color ITEM_UNSELECTED_BORDER_COLOR = Colors.White; // 使用中ではない、消費可能なアイテムの枠線の色
        private readonly Color ITEM_SELECTED_BORDER_COLOR = Colors.Red;     // 使用中のアイテムの枠線の色
        private readonly Color ITEM_UNSELECTABLE_BORDER_COLOR = Colors.Black;// 使用中ではない、消費済みのアイテムの枠線の色
        private readonly Color ITEM_DEFAULT_BACKGROUND_COLOR = Colors.Black;// 背景色
        private readonly double ITEM_IMAGE_SELECTABLE_OPACITY = 1.0; // 消費可能なアイテムの背景色不透明度
        private readonly double ITEM_IMAGE_UNSELECTABLE_OPACITY = 0.2; // 消費済みアイテムの背景色不透明度

        // アイテム表示ラベル
        private readonly string SELECTED_ITEM_LABEL_TITLE = string.Format(" = {0} = " , AppResources.SelectedItemLabelTitle);

        // ステータス表示エリア画像の不透明度
        private readonly double MAIN_IMAGE_ACTIVE_OPACITY = 1.0;
        /// <summary>
        /// onMessageUpdated applies this value while a game message is shown, which dims the game
        /// canvas behind the text, and restores MAIN_IMAGE_ACTIVE_OPACITY when the message clears.
        /// </summary>
        private readonly double MAIN_IMAGE_INACTIVE_OPACITY = 0.8;

        // アイテムボタン押下時の操作ハンドラ
        public System.Windows.Input.ICommand ItemButton_Pressed
        {
            // The command is created on first access and then cached in itemButton_Pressed, so
            // every binding gets the same instance.
            get
            {
                if (this.itemButton_Pressed == null)
                {
                    // The first press selects or deselects the item, then opens a
                    // DoubleTapTimeoutMs window in which pickupHandledItemName names it;
                    // ItemButton_DoubleTapped picks it up only while that name still matches.
                    this.itemButton_Pressed = new Command((object parameter) =>
                    {
                        #region 処理内容
                        // アイテム操作可能フラグ確認
                        if (!model.IsItemViewEnabled)
                        {
                            // 操作不可の場合は処理終了
                            return;
                        }

                        // アイテムピックアップ済みの場合は無視
                        if (!string.IsNullOrEmpty(pickupHandledItemName))
                        {
                            return;
                        }

                        // The binding passes the slot position as a string; a non-numeric or null
                        // parameter makes int.Parse throw.
                        int index = int.Parse(parameter as string);

                        // Slots past the list of acquirable items are ignored. For example, with 8
                        // names, taps on slots 8 and above return here.
                        if (index < 0 || index >= gameMgr.ItemNameArrayOrderByAcquiredIndex.Length)
                        {
                            return;
                        }

                        string itemName = gameMgr.ItemNameArrayOrderByAcquiredIndex[index];

                        // Only items that are acquired and still have a positive consume count can
                        // be selected; others fall through to the timer step without changing the
                        // selection.
                        if (gameMgr.IsItemAcquired(itemName)  && gameMgr.GetItemConsumeCount(itemName) > 0)
                        {
                            // ゲームメッセージ表示中の場合は消去
                            if (!string.IsNullOrEmpty(gameMgr.Message))
                            {
                                gameMgr.Message = null;
                            }

                            // ピックアップ済みの対象は何もしない（呼ばれることはない想定）
                            if (string.Equals(itemName, pickupHandledItemName))
                            {
                                return;
                            }

                            // アイテム選択状態を更新
                            if (itemName.Equals(gameMgr.CurrentSelectedItemName))
                            {
                                // Tapping the item that is already selected clears the selection
                                // (null), so the tap toggles the selection.
                                gameMgr.OnItemSelectRequired(null);
                            }
                            else
                            {
                                gameMgr.OnItemSelectRequired(itemName);
                            }
                        }

                        // This goes through the shared timer, so if a button blink timer is still
                        // running the whole call is skipped and no pickup record is made for this
                        // press.
                        execTimer(model.DoubleTapTimeoutMs, () =>
                        {
                            // タイマー開始時に記録
                            pickupHandledItemName = itemName;
                        }, (s, e) =>
                        {
                            // タイマー終了時に記録解除
                            pickupHandledItemName = null;
                        });
                        #endregion // 処理内容
                    });
                }

                // Returns the cached command built above.
                return itemButton_Pressed;
            }
        }

        // 指を離したときの操作ハンドラ
        public System.Windows.Input.ICommand ItemButton_Released
        {
            get
            {
                if (this.itemButton_Released == null)
                {
                    this.itemButton_Released = new Command((object parameter) =>
                    {
                    });
                }

                return itemButton_Released;
            }
        }

        // コレクションビュー上でアイテムがダブルタップされた時の処理
        private void ItemButton_DoubleTapped(string itemIdx)
        {
            #region 処理内容
            // アイテム操作可能フラグ確認
            if (!model.IsItemViewEnabled)
            {
                // 操作不可の場合は処理終了
                return;
            }

            // The double-tap path reparses the slot index and applies the same range check as the
            // press command.
            int index = int.Parse(itemIdx);
            if (index < 0 || index >= gameMgr.ItemNameArrayOrderByAcquiredIndex.Length)
            {
                return;
            }

            string itemName = gameMgr.ItemNameArrayOrderByAcquiredIndex[index];

            // A pickup needs the same item to still be recorded from the first tap, which proves
            // the second tap came inside the double-tap window, and the item must still be usable.
            if (string.Equals(pickupHandledItemName, itemName) && gameMgr.IsItemAcquired(itemName) && gameMgr.GetItemConsumeCount(itemName) > 0)
            {
                // ゲームメッセージ表示中の場合は消去
                if (!string.IsNullOrEmpty(gameMgr.Message))
                {
                    gameMgr.Message = null;
                }

                // アイテム選択状態を更新
                gameMgr.OnItemSelectRequired(itemName);

                // アイテムをピックアップする
                gameMgr.OnItemPickupRequired(itemName);

                // アイテムピックアップ記録を解除
                pickupHandledItemName = null;
            }
            #endregion // 処理内容
        }
        #region ハンドルされたアイテムのピックアップ
        // アイテムピックアップ記録名称
        private string pickupHandledItemName;
        #endregion // ハンドルされたアイテムのピックアップ

        #region コマンド
        // アイテム操作用コマンド
        private System.Windows.Input.ICommand itemButton_Pressed;

        // アイテム操作用コマンド
        private System.Windows.Input.ICommand itemButton_Released;
        #endregion // コマンド

        #region 操作ボタンレイアウト制御用定数
        // 操作ボタンの最大の長さ
        private const int OPERATION_BUTTON_MAX_WIDTH = 50;
        // 方向キーの最大の長さ
        private const int DIRECTION_BUTTON_MAX_THICKNESS = 130;
        #endregion // 操作ボタンレイアウト制御用定数

        /// <summary>
        /// Set-up order matters: the GameManager and its event handlers must exist before the
        /// controls are bound to it and before OnResetRequired runs at the end.
        /// </summary>
        public MainPage(MainPageModel pModel)
        {
            // Hides the navigation bar and its back button, so leaving the page goes through
            // returnToTopConfirm (see OnBackButtonPressed) rather than a plain back navigation.
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();

            model = pModel;
            // The engine takes the language code from the current resources plus the scenario,
            // images, audio and hints from the model, so the display language is fixed for this
            // page instance.
            gameMgr = new EscapeGameFrameWork2.GameManager(AppResources.LangCd
                                                         , model.ScenarioBody
                                                         , model.ImageResourceList
                                                         , model.AudioResource
                                                         , model.HintDataList);
            // These handlers route engine changes to canvas redraws, item list refreshes and
            // opacity changes; they are attached once and never detached.
            gameMgr.ActiveEntityUpdated += onActiveEntityUpdated;
            gameMgr.ItemAcquired += onItemAcquired;
            gameMgr.ItemSelected += onItemSelected;
            gameMgr.ItemPickuped += onItemPickuped;
            gameMgr.ItemConsumed += onItemConsumed;
            gameMgr.ItemStatusUpdated += onItemStatusUpdated;
            gameMgr.LocationStatusUpdated += onLocationStatusUpdated;
            gameMgr.MessageUpdated += onMessageUpdated;

            // Copies the user's audio settings into the engine; AudioOffMode later combines its
            // flag with model.IsBgmMuted again.
            gameMgr.IsBgmMuted = model.IsBgmMuted;
            gameMgr.BgmVolume = model.BgmVolume;
            gameMgr.IsSeMuted = model.IsSeMuted;
            gameMgr.SeVolume = model.SeVolume;

            #region ロード・セーブイベントハンドラ登録処理
            // Resource the engine uses for the image of items not yet acquired; the name and URI
            // come from Constants.
            gameMgr.ItemNotAcquireImageInfo = new GameResourceParam() { Type = GameResourceType.Image, Name = Constants.ITEM_NOT_ACQUIRED_IMAGE_NAME, Uri = Constants.ITEM_NOT_ACQUIRED_IMAGE_URI };

            // ロード完了時
            gameMgr.DataLoadCompleted += (s, e) =>
            {
                // A completed load turns on the same controls as a new game, redraws the canvas,
                // refreshes the item slots for the loaded state and resumes BGM.
                gameMgr.Message = AppResources.LoadCompletedText;
                MainView.InvalidateSurface();
                updateItemListStatus();
                gameMgr.PlayBgm();
                HintButton.IsVisible = true;
                MemoButton.IsVisible = true;
                model.IsManualSaveEnabled = true;
                model.IsResetEnabled = true;
                model.IsItemViewEnabled = true;
                model.IsAutoSaveEnabled = true;
            };

            // ロード失敗時
            gameMgr.DataLoadFailed += (s, e) =>
            {
                // A missing save file gets its own message; every other failure reason shows the
                // generic load failure text. The controls stay as they were.
                if (e.Result == GameDataEventArgs.OpeResult.NotExist)
                {
                    gameMgr.Message = AppResources.LoadDataNotExistText;
                }
                else
                {
                    gameMgr.Message = AppResources.LoadFailedText;
                }
                MainView.InvalidateSurface();
            };

            // セーブ完了時
            gameMgr.DataSaveCompleted += (s, e) =>
            {
                gameMgr.Message = AppResources.SaveCompletedText;
                MainView.InvalidateSurface();
            };

            // セーブ失敗時
            gameMgr.DataSaveFailed += (s, e) =>
            {
                gameMgr.Message = AppResources.SaveFailedText;
                MainView.InvalidateSurface();
            };
            #endregion // ロード・セーブイベントハンドラ登録処理

            #region ゲーム開始・終了処理
            // ゲーム開始処理
            gameMgr.Started += async (s, e) =>
            {
                // The New option is offered every time; the auto and manual save options appear
                // only when CheckPlayingDataFile accepts the matching file path.
                List<string> startActionSheetButtons = new List<string>{AppResources.StartActionNewButtonLabel};
                if (gameMgr.CheckPlayingDataFile(model.AutoDataFilePath))
                {
                    startActionSheetButtons.Add(AppResources.StartActionAutoSavePointButtonLabel);
                }
                if (gameMgr.CheckPlayingDataFile(model.DataFilePath))
                {
                    startActionSheetButtons.Add(AppResources.StartActionManualSavePointButtonLabel);
                }

                // The banner ad is hidden while the start dialog is open and shown again once it
                // closes, whatever was chosen.
                AdViewForMainPage.IsVisible = false;
                // Cancel, or dismissing the sheet, returns text that matches none of the three
                // labels, so nothing starts and the controls stay disabled.
                string result = await DisplayActionSheet(AppResources.StartActionSheetTitle, AppResources.CancelText, null, startActionSheetButtons.ToArray());
                // A new game enables the controls here directly, whereas the load choices leave
                // that to the DataLoadCompleted handler.
                if (string.Equals(result, AppResources.StartActionNewButtonLabel))
                {
                    gameMgr.PlayBgm();
                    HintButton.IsVisible = true;
                    MemoButton.IsVisible = true;
                    model.IsManualSaveEnabled = true;
                    model.IsAutoSaveEnabled = true;
                    model.IsResetEnabled = true;
                    model.IsItemViewEnabled = true;

                    // Moves the engine to the starting location named by the Started event
                    // arguments.
                    gameMgr.UpdateCurrentLocation(e.NewStartLocationName);
                }
                else if (string.Equals(result, AppResources.StartActionAutoSavePointButtonLabel))
                {
                    // Loading is asynchronous from the page's view: success or failure arrives
                    // through DataLoadCompleted or DataLoadFailed.
                    gameMgr.LoadPlayingData(model.AutoDataFilePath, null);
                }
                else if (string.Equals(result, AppResources.StartActionManualSavePointButtonLabel)) {
                    gameMgr.LoadPlayingData(model.DataFilePath, null);
                }
                // Reached on every branch, including cancel.
                AdViewForMainPage.IsVisible = true;
            };

            // ゲーム終了処理
            gameMgr.Ended += (s, e) =>
            {
                // The ending sound effect plays after BGM stops; saving and item input are then
                // blocked. The reset flag is left on so the player can start again from the menu.
                gameMgr.StopBgm();
                gameMgr.PlaySe(Constants.ENDING_SE);

                HintButton.IsVisible = false;
                MemoButton.IsVisible = false;
                model.IsManualSaveEnabled = false;
                model.IsAutoSaveEnabled = false;
                model.IsItemViewEnabled = false;

                // ボタン点滅中のタイマーに妨げられないよう、専用のタイマーで待つ
                Dispatcher.StartTimer(TimeSpan.FromMilliseconds(2000), () =>
                {
                    // レビュー要請ダイアログ表示
                    IRequireReview requireReview = DependencyService.Get<IRequireReview>();
                    requireReview.DialogTitle = AppResources.RequireReviewDialogTitle;
                    requireReview.DialogText = AppResources.RequireReviewDialogText;
                    requireReview.DialogOkLabel = AppResources.RequireReviewDialogOkLabel;
                    requireReview.DialogCancelLabel = AppResources.RequireReviewDialogCancelLabel;
                    requireReview.Execute();
                    // Returning false makes the 2000 ms dispatcher timer fire once only.
                    return false;
                });
            };
            #endregion // ゲーム開始・終了処理

            // ボタンの画像設定
            MemoButton.Source = ImageSource.FromFile(pModel.MemoIconFileName);
            MenuButton.Source = ImageSource.FromFile(pModel.MenuIconFileName);
            HintButton.Source = ImageSource.FromFile(pModel.HintIconFileName);
            ReturnToTopButton.Source = ImageSource.FromFile(pModel.ReturnToTopIconFileName);
            UpButton.Source = ImageSource.FromFile(pModel.UpIconFileName);
            LeftButton.Source = ImageSource.FromFile(pModel.LeftIconFileName);
            RightButton.Source = ImageSource.FromFile(pModel.RightIconFileName);
            DownButtonStart.Source = ImageSource.FromFile(pModel.DownIconFileName);
            DownButtonCenter.Source = ImageSource.FromFile(pModel.DownIconFileName);
            DownButtonEnd.Source = ImageSource.FromFile(pModel.DownIconFileName);
            CloseButton.Source = ImageSource.FromFile(pModel.CloseIconFileName);

            // UI要素の色を更新
            MainPageGrid.BackgroundColor = pModel.BackgroundColor;
            MainViewOuterBoxView.BackgroundColor = pModel.BorderColor;
            MainViewInnerBoxView.BackgroundColor = pModel.InnerColor;
            CloseButton.BorderColor = pModel.ButtonBackgroundColor;
            CloseButton.BackgroundColor = pModel.ButtonColor;
            UpButton.BorderColor = pModel.ButtonBackgroundColor;
            UpButton.BackgroundColor = pModel.ButtonColor;
            LeftButton.BorderColor = pModel.ButtonBackgroundColor;
            LeftButton.BackgroundColor = pModel.ButtonColor;
            RightButton.BorderColor = pModel.ButtonBackgroundColor;
            RightButton.BackgroundColor = pModel.ButtonColor;
            DownButtonStart.BorderColor = pModel.ButtonBackgroundColor;
            DownButtonStart.BackgroundColor = pModel.ButtonColor;
            DownButtonCenter.BorderColor = pModel.ButtonBackgroundColor;
            DownButtonCenter.BackgroundColor = pModel.ButtonColor;
            DownButtonEnd.BorderColor = pModel.ButtonBackgroundColor;
            DownButtonEnd.BackgroundColor = pModel.ButtonColor;
            SelectedItemFrame.BackgroundColor = pModel.BorderColor;
            SelectedItemInnerFrame.BackgroundColor = pModel.SelectedItemAreaInnerColor;
            SelectedItemTitleLabel.TextColor = pModel.SelectedItemTextColor;
            SelectedItemLabel.TextColor = pModel.SelectedItemTextColor;
            ItemCollectionView.BackgroundColor = pModel.ItemListBackgroundColor;
            HintButton.BorderColor = pModel.ButtonBackgroundColor;
            HintButton.BackgroundColor = pModel.ButtonColor;
            MemoButton.BorderColor = pModel.ButtonBackgroundColor;
            MemoButton.BackgroundColor = pModel.ButtonColor;
            MenuButton.BorderColor = pModel.ButtonBackgroundColor;
            MenuButton.BackgroundColor = pModel.ButtonColor;
            ReturnToTopButton.BorderColor = pModel.ButtonBackgroundColor;
            ReturnToTopButton.BackgroundColor = pModel.ButtonColor;

            // ステータス表示ラベルのバインド
            MainViewMessage.BindingContext = gameMgr;
            // The message label and the direction and close buttons bind straight to the engine,
            // so their text and visibility follow its properties without code here.
            UpButton.BindingContext = gameMgr;
            DownButtonStart.BindingContext = gameMgr;
            DownButtonCenter.BindingContext = gameMgr;
            DownButtonEnd.BindingContext = gameMgr;
            LeftButton.BindingContext = gameMgr;
            RightButton.BindingContext = gameMgr;
            CloseButton.BindingContext = gameMgr;

            // Sizes the item label and message fonts from the screen width before the first
            // layout.
            updateDisplayFontSize();

            // アイテム表示エリアにデータをバインド
            // アイテム選択ステータス表示項目更新
            SelectedItemTitleLabel.Text = " = " + AppResources.SelectedItemLabelTitle + " = ";
            // The selected item's display name is bound rather than set, so it follows the
            // engine's current selection.
            SelectedItemLabel.SetBinding(Label.TextProperty, new Binding("CurrentSelectedItemDisplayName", BindingMode.Default, source: gameMgr));

            // Creates the item slot template and view models before OnResetRequired, whose events
            // trigger updateItemListStatus.
            buildItemListView();

            // Save and auto-save files are written under this folder, so it is created up front if
            // absent.
            if (!Directory.Exists(model.DataFolderPath))
            {
                Directory.CreateDirectory(model.DataFolderPath);
            }

            // Hint usage is stored per scenario number.
            refHintMgr = new RefferedHintManager(model.ScenarioNo);

            // Puts the engine in its initial state; the hint, memo, save, reset and item controls
            // then stay off until a new game is chosen or a load completes.
            gameMgr.OnResetRequired();
            HintButton.IsVisible = false;
            MemoButton.IsVisible = false;
            model.IsManualSaveEnabled = false;
            model.IsAutoSaveEnabled = false;
            model.IsResetEnabled = false;
            model.IsItemViewEnabled = false;

            // Direction and close button sizes depend on the game canvas size, so they are
            // recomputed whenever it changes.
            MainView.SizeChanged += (s, e) =>
            {
                updateMainViewPartsLayout();
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press; the quit confirmation is queued on
            // the main thread instead.
            MainThread.BeginInvokeOnMainThread(returnToTopConfirm);
            // 常にバックボタン操作を抑止する
            return true;
        }

        // アクティブなエンティティが更新された時
        private void onActiveEntityUpdated(object sender, GameActiveEntityUpdateEventArgs e)
        {
            // Any change of the active entity repaints the game canvas through
            // MainView_PaintSurfaceRequired.
            MainView.InvalidateSurface();
        }

        // アイテムを取得した時
        private void onItemAcquired(object sender, GameItemAcquireEventArgs e)
        {
            // Slot colours are refreshed for every acquisition event.
            updateItemListStatus();

            // A non-empty name means an item was actually acquired, so the list scrolls back to
            // its first slot at position 0.
            if (!string.IsNullOrEmpty(e.Name))
            {
                // アイテム一覧を先頭に戻す
                ItemCollectionView.ScrollTo(0, 0);
            }
        }

        // アイテムを選択した時
        private void onItemSelected(object sender, GameItemSelectEventArgs e)
        {
            updateItemListStatus();
        }

        // アイテムをピックアップした時
        private void onItemPickuped(object sender, GameItemPickupEventArgs e)
        {
            updateItemListStatus();
        }

        // アイテムを消費した時
        private void onItemConsumed(object sender, GameItemConsumeEventArgs e)
        {
            updateItemListStatus();
        }

        // 場所のステータスが更新された時
        private void onLocationStatusUpdated(object sender, GameLocationStatusChangeEventArgs e)
        {
            // Location changes repaint the canvas only while no item is picked up; while one is
            // picked up, onItemStatusUpdated drives the repaint instead.
            if (!gameMgr.IsItemPickuped)
            {
                MainView.InvalidateSurface();
            }
        }

        // ゲームメッセージが更新された時
        private void onMessageUpdated(object sender, GameMessageUpdateEventArgs e)
        {
            // A null or empty message restores full canvas opacity; any text dims it.
            if (string.IsNullOrEmpty(e.Message))
            {
                MainView.Opacity = MAIN_IMAGE_ACTIVE_OPACITY;
            }
            else
            {
                MainView.Opacity = MAIN_IMAGE_INACTIVE_OPACITY;
            }
        }

        // アイテムステータスが更新された時
        private void onItemStatusUpdated(object sender, GameItemStatusChangeEventArgs e)
        {
            // Counterpart of onLocationStatusUpdated: item status changes repaint the main canvas
            // only while an item is picked up.
            if (gameMgr.IsItemPickuped)
            {
                MainView.InvalidateSurface();
            }
        }

        // ゲーム領域がクリックされた時
        private void MainView_PointAndClicked(object sender, GamePointAndClickEventArgs e)
        {
            // A click while a message is shown only dismisses the message, so it never triggers
            // game actions hidden behind the message.
            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                // メッセージ表示中の場合はメッセージ更新のみ（アイテム操作などは実行しない）
                gameMgr.Message = null;
                return;
            }

            gameMgr.OnActiveImagePointAndClick(sender, e);
        }
        private void MainView_PaintSurfaceRequired(object sender, SKPaintSurfaceEventArgs args)
        {
            // Redraws the game canvas from the engine's current base image and its layer images.
            drawBitmapToCanvas(MainView, args.Surface.Canvas, gameMgr.ActiveBaseStatusImageInfo, gameMgr.ActiveLayerStatusImageInfoArray);
        }

        // アイテムを描画する時
        private void ItemView_PaintSurfaceRequired(object sender, SKPaintSurfaceEventArgs args)
        {
            // Only GameItemCanvasView senders are drawn; any other sender is ignored.
            GameItemCanvasView canvasView = sender as GameItemCanvasView;
            if (canvasView != null)
            {
                // アイテム取得順の位置で一致するアイテムがあったら
                for (int i = 0; i < gameMgr.ItemNameArrayOrderByAcquiredIndex.Length; i++)
                {
                    // A slot draws its item only if its ItemName is among the acquirable item
                    // names; slots whose name was cleared to null fall through to the default
                    // image below.
                    if (string.Equals(gameMgr.ItemNameArrayOrderByAcquiredIndex[i], canvasView.ItemName))
                    {
                        // Layer images are always requested with null, so item slots draw only the
                        // item's default base image over the default layers.
                        drawBitmapToCanvas(canvasView, args.Surface.Canvas, gameMgr.GetItemBaseStatusDefaultImageInfo(gameMgr.ItemNameArrayOrderByAcquiredIndex[i]), gameMgr.GetItemLayerStatusDefaultImageInfoArray(null));
                        return;
                    }
                }

                // 一致するアイテムがなかったら既定の表示にする
                drawBitmapToCanvas(canvasView, args.Surface.Canvas, gameMgr.GetItemBaseStatusDefaultImageInfo(null), gameMgr.GetItemLayerStatusDefaultImageInfoArray(null));
            }
        }

        // メッセージラベル押下時
        private void MainViewMessage_Clicked(object sender, EventArgs e)
        {
            gameMgr.Message = null;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only on Windows does a window resize rebuild the font sizes and the item list; on
            // other platforms those are computed once in the constructor.
            if (OperatingSystem.IsWindows())
            {
                updateDisplayFontSize();
                // prevWidth and prevHeight start at -1, so the first allocation always counts as a
                // change and triggers the rebuild.
                if (prevWidth != width || prevHeight != height)
                {
                    prevWidth = width;
                    prevHeight = height;

                    MainView.InvalidateSurface();
                    buildItemListView();
                }
            }
            // Runs on every platform and every size allocation, so the rebuilt slot view models
            // get their state back immediately.
            updateItemListStatus();
        }
        /// <summary>
        /// Last size seen by OnSizeAllocated; -1 means no size has been recorded yet.
        /// </summary>
        private double prevWidth = -1;
        private double prevHeight = -1;

        void UpButton_Clicked(object sender, EventArgs e)
        {
            handleUpButtonPushed();
        }

        void DownButton_Clicked(object sender, EventArgs e)
        {
            handleDownButtonPushed();
        }
        void LeftButton_Clicked(object sender, EventArgs e)
        {
            handleLeftButtonPushed();
        }

        void RightButton_Clicked(object sender, EventArgs e)
        {
            handleRightButtonPushed();
        }

        void CloseButton_Clicked(object sender, EventArgs e)
        {
            handleCloseButtonPushed();
        }

        void MemoButton_Clicked(object sender, EventArgs e)
        {
            handleMemoButtonPushed();
        }
        void MenuButton_Clicked(object sender, EventArgs e)
        {
            handleMenuButtonPushed();
        }
        void HintButton_Clicked(object sender, EventArgs e)
        {
            handleHintButtonPushed();
        }
        void ReturnToTopButton_Clicked(object sender, EventArgs e)
        {
            handleReturnToTopButtonPushed();
        }
        private void handleCloseButtonPushed()
        {
            // The blink goes through the shared timer, so a press during another blink skips the
            // blink but still performs the action below.
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                CloseButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });

            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                gameMgr.Message = null;
            }

            // Passing null asks the engine to put down the picked-up item.
            gameMgr.OnItemPickupRequired(null);
        }
        private void handleUpButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                UpButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });

            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                gameMgr.Message = null;
            }

            // Any shown message is cleared first, so the move starts without a leftover message.
            gameMgr.OnUpMoveRequired();
        }

        private void handleDownButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                // Only the visible down buttons blink, because the engine's bindings decide which
                // of the three is shown.
                if (DownButtonStart.IsVisible) {
                    DownButtonStart.BackgroundColor = model.ButtonBlinkColor;
                }
                if (DownButtonCenter.IsVisible) {
                    DownButtonCenter.BackgroundColor = model.ButtonBlinkColor;
                }
                if (DownButtonEnd.IsVisible) {
                    DownButtonEnd.BackgroundColor = model.ButtonBlinkColor;
                }
            }, (s, e) => {
                clearButtonColor();
            });

            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                gameMgr.Message = null;
            }

            gameMgr.OnDownMoveRequired();
        }

        private void handleLeftButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                LeftButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });

            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                gameMgr.Message = null;
            }
            gameMgr.OnLeftMoveRequired();
        }

        private void handleRightButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                RightButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });

            if (!string.IsNullOrEmpty(gameMgr.Message))
            {
                gameMgr.Message = null;
            }
            gameMgr.OnRightMoveRequired();
        }

        private void handleMemoButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                MemoButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });
            // While the engine is busy, or while a page push is already under way, the press only
            // blinks.
            if (gameMgr.IsBusy)
            {
                return;
            }
            if (pushPageHandled)
            {
                return;
            }
            // Blocks further pushes until HandlePagePopped clears the flag after the pushed page
            // returns.
            pushPageHandled = true;

            // The memo model is created once per main page and kept for later visits.
            if (memoPageModel == null) {
                memoPageModel = App.CreateMemoPageModel(model.ScenarioNo);
            }

            // The push is not awaited; the flag set above is what prevents duplicate pages.
            Navigation.PushAsync(new MemoPage(memoPageModel), true);
        }
        private void handleMenuButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                MenuButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });
            if (gameMgr.IsBusy)
            {
                return;
            }
            if (pushPageHandled)
            {
                return;
            }
            pushPageHandled = true;

            // The menu gets the live GameManager, so it can act on the running game directly.
            MenuPage page = new MenuPage(App.CreateMenuPageModel(model.ScenarioNo, gameMgr));
            page.Disappearing += (s, e) => {
                // ダブルタップ許容時間を更新
                foreach (ItemCollectionViewModel itemVm in itemVmList)
                {
                    // When the menu closes, the current model.DoubleTapTimeoutMs is copied into
                    // every slot view model, so a timeout changed there reaches the item views
                    // through their binding.
                    itemVm.DoubleTapTimeoutMs = model.DoubleTapTimeoutMs;
                }
            };

            Navigation.PushAsync(page, true);
        }

        private void handleHintButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                HintButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });
            if (gameMgr.IsBusy)
            {
                return;
            }
            if (pushPageHandled)
            {
                return;
            }
            pushPageHandled = true;

            // Scenarios numbered below HINT_LIMIT_SCENARIO_NO by string comparison get hints free;
            // otherwise a hint already viewed is shown again free, and a new one goes through the
            // allowance check.
            if (Constants.HINT_LIMIT_SCENARIO_NO.CompareTo(model.ScenarioNo) > 0)
            {
                gameMgr.Message = gameMgr.HintMessage;
            } else if (refHintMgr.ContainsRefferedList(gameMgr.HintName)) {
                gameMgr.Message = gameMgr.HintMessage;
            } else {
                checkHintMessageDisplay();
            }
            // checkHintMessageDisplay is async void and returns at its first await, so the flag is
            // cleared before the player answers its dialog.
            pushPageHandled = false;
        }
        private async void checkHintMessageDisplay()
        {
            // With no allowance left, the player is asked to watch an ad; agreeing refills the
            // count before the ad loads.
            if (refHintMgr.ReferableCount <= 0)
            {
                if (await DisplayAlert(AppResources.ConfirmText, AppResources.MovieInterstitialDisplayConfirmText, AppResources.MovieInterstitialDisplayOkText, AppResources.CancelText))
                {
                    // The refill is saved right away, so it is kept even if the ad later fails to
                    // load or show.
                    refHintMgr.ReferableCount = Constants.HINT_LIMIT_COUNT;
                    refHintMgr.SaveCurrent();

                    // On Android and iOS the handlers are attached before loading; whichever
                    // handler ends the ad calls afterInterstitialForHint, which detaches them and
                    // continues to the hint confirmation.
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForHint_OnInterstitialLoaded;
                        CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForHint_OnInterstitialFailedToLoad;
                        CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForHint_OnInterstitialFailedToShow;
                        CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForHint_OnInterstitialClosed;

                        // Loading starts here; interstitialForHint_OnInterstitialLoaded shows the
                        // ad once it is ready.
                        CrossMauiMTAdmob.Current.LoadInterstitial("YOUR_ANDROID_HINT_INTERSTITIAL_AD_UNIT_ID");
                    }
                    else if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForHint_OnInterstitialLoaded;
                        CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForHint_OnInterstitialFailedToLoad;
                        CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForHint_OnInterstitialFailedToShow;
                        CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForHint_OnInterstitialClosed;

                        CrossMauiMTAdmob.Current.LoadInterstitial("YOUR_IOS_HINT_INTERSTITIAL_AD_UNIT_ID");
                    }
                    else
                    {
                        // Platforms without the ad go straight to the confirmation with the
                        // refilled count.
                        afterInterstitialForHint();
                    }
                }
            }
            else
            {
                // With allowance left, the player only confirms spending one hint.
                confirmHintMessageDisplay();
            }
        }
        // ヒント用広告表示前後でBGMが再生されないようにするための制御フラグ
        internal bool AudioOffMode {
            // Set-only switch: while true, BGM is muted whatever the user setting; when false, the
            // engine falls back to model.IsBgmMuted.
            set
            {
                // Skipped after Dispose has cleared gameMgr.
                if (gameMgr != null) {
                    gameMgr.IsBgmMuted = value || model.IsBgmMuted;
                }
            }
        }
        private async void confirmHintMessageDisplay()
        {
            // The dialog text is formatted with the number of hints still allowed.
            string confirmMsg = string.Format(AppResources.HintDisplayConfirmTextFormat, refHintMgr.ReferableCount);
            // Only confirmation spends the hint; cancelling leaves the count and the viewed list
            // unchanged.
            if (await DisplayAlert(AppResources.ConfirmText, confirmMsg, AppResources.HintDisplayOkText, AppResources.CancelText))
            {
                //ヒント消費
                gameMgr.Message = gameMgr.HintMessage;

                // The decrement, the viewed-list entry and the save happen together, so viewing
                // this hint again later is free, as handleHintButtonPushed checks.
                refHintMgr.ReferableCount--;
                refHintMgr.AddRefferedList(gameMgr.HintName);
                refHintMgr.SaveCurrent();
            }
        }

        // ヒント用インタースティシャル広告のイベント処理
        private void interstitialForHint_OnInterstitialLoaded(object sender, EventArgs e)
        {
            // BGM is muted before the ad shows and restored when it closes or fails to show.
            AudioOffMode = true;
            // Shows the interstitial that has just finished loading.
            CrossMauiMTAdmob.Current.ShowInterstitial();
        }

        private void interstitialForHint_OnInterstitialFailedToLoad(object sender, EventArgs e)
        {
            afterInterstitialForHint();
        }

        private void interstitialForHint_OnInterstitialFailedToShow(object sender, EventArgs e)
        {
            // Unmutes before continuing, undoing the mute set when the ad loaded.
            AudioOffMode = false;
            afterInterstitialForHint();
        }

        private void interstitialForHint_OnInterstitialClosed(object sender, EventArgs e)
        {
            AudioOffMode = false;
            // Closing the ad also restores the BGM setting before the hint confirmation.
            afterInterstitialForHint();
        }

        private void afterInterstitialForHint()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Detaching is needed because the same plugin events are also used by the quit ad;
                // without it, later ads would run these hint handlers too.
                CrossMauiMTAdmob.Current.OnInterstitialLoaded -= interstitialForHint_OnInterstitialLoaded;
                CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad -= interstitialForHint_OnInterstitialFailedToLoad;
                CrossMauiMTAdmob.Current.OnInterstitialFailedToShow -= interstitialForHint_OnInterstitialFailedToShow;
                CrossMauiMTAdmob.Current.OnInterstitialClosed -= interstitialForHint_OnInterstitialClosed;
            }

            // Every path that ends the ad lands here, so the player is always asked to confirm the
            // hint with the refilled allowance.
            confirmHintMessageDisplay();
        }
        private void handleReturnToTopButtonPushed()
        {
            execTimer(Constants.BUTTON_BLINK_MS, () => {
                ReturnToTopButton.BackgroundColor = model.ButtonBlinkColor;
            }, (s, e) => {
                clearButtonColor();
            });
            // While the engine is busy, the press only blinks.
            if (gameMgr.IsBusy)
            {
                return;
            }
            // Same confirmation as the hardware back button.
            returnToTopConfirm();
        }
        private async void returnToTopConfirm()
        {
            // The banner ad stays hidden during the dialog and is restored only when the player
            // stays on the page.
            AdViewForMainPage.IsVisible = false;

            // Offers three results: quit with a note page, quit without one, or cancel.
            string btnResult = await DisplayActionSheet(AppResources.ReturnToTopConfirmText, AppResources.CancelText, null, AppResources.TakeAMemoAndQuitText, AppResources.NotTakeAMemoAndQuitText);
            if (string.Equals(btnResult, AppResources.TakeAMemoAndQuitText))
            {
                gameMgr.StopBgm();
                // Inserting the note page below this page and then popping leaves the note page on
                // top, in place of this page.
                Navigation.InsertPageBefore(new NotePage(App.CreateNotePageModel(model.ScenarioNo, true), this), this);
                // Pops this page and shows the note page inserted beneath it.
                await Navigation.PopAsync(true);
            }
            else if (string.Equals(btnResult, AppResources.NotTakeAMemoAndQuitText))
            {
                // BGM stops before the interstitial, so the game music does not play during the
                // ad.
                gameMgr.StopBgm();

                // The quit ad handlers attach on mobile only; their common end,
                // afterInterstitialForQuitTiming, sets App.IsLaunchPageVisible.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForQuitTiming_OnInterstitialLoaded;
                    CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForQuitTiming_OnInterstitialFailedToLoad;
                    CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForQuitTiming_OnInterstitialFailedToShow;
                    CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForQuitTiming_OnInterstitialClosed;

                    CrossMauiMTAdmob.Current.LoadInterstitial("YOUR_ANDROID_QUIT_INTERSTITIAL_AD_UNIT_ID");
                }
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    CrossMauiMTAdmob.Current.OnInterstitialLoaded += interstitialForQuitTiming_OnInterstitialLoaded;
                    CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad += interstitialForQuitTiming_OnInterstitialFailedToLoad;
                    CrossMauiMTAdmob.Current.OnInterstitialFailedToShow += interstitialForQuitTiming_OnInterstitialFailedToShow;
                    CrossMauiMTAdmob.Current.OnInterstitialClosed += interstitialForQuitTiming_OnInterstitialClosed;

                    CrossMauiMTAdmob.Current.LoadInterstitial("YOUR_IOS_QUIT_INTERSTITIAL_AD_UNIT_ID");
                }
                else
                {
                    afterInterstitialForQuitTiming();
                }
                // The pop is awaited right after the ad load starts, without waiting for the ad to
                // finish.
                await Navigation.PopAsync(true);
            }
            else
            {
                // Cancelling keeps the game running and brings the banner back.
                AdViewForMainPage.IsVisible = true;
            }
        }

        private void clearButtonColor()
        {
            // Resets every button at once, so a blink tick clears whichever button it started on
            // without tracking which one that was.
            HintButton.BackgroundColor = ReturnToTopButton.BackgroundColor
                                       = MenuButton.BackgroundColor
                                       = MemoButton.BackgroundColor
                                       = RightButton.BackgroundColor
                                       = LeftButton.BackgroundColor
                                       = DownButtonEnd.BackgroundColor
                                       = DownButtonCenter.BackgroundColor
                                       = DownButtonStart.BackgroundColor
                                       = UpButton.BackgroundColor
                                       = CloseButton.BackgroundColor
                                       = model.ButtonColor;
        }

        // アイテムの表示領域を作成する
        private void buildItemListView()
        {
            // Detaching ItemsSource first drops the old slot views before the template and the
            // handlers are replaced.
            ItemCollectionView.ItemsSource = null;

            // 前回作成したアイテム表示領域のハンドラを外す
            foreach (var handler in itemViewStatusHandlers)
            {
                // Each slot view created by the template subscribes to ItemStatusUpdated;
                // detaching the stored handlers stops views from a previous build from redrawing.
                gameMgr.ItemStatusUpdated -= handler;
            }
            itemViewStatusHandlers.Clear();

            // view生成用テンプレート
            var itemTemplate = new DataTemplate(() =>
            {
                // The slot's image view gets its opacity, tap timeout, item name and visibility
                // from the ItemCollectionViewModel bound to the slot.
                GameItemCanvasView itemImage = new GameItemCanvasView();
                itemImage.SetBinding(GameItemCanvasView.OpacityProperty, "ItemImageOpacity");
                itemImage.SetBinding(GameItemCanvasView.DoubleTapTimeoutMsProperty, "DoubleTapTimeoutMs");
                itemImage.SetBinding(GameItemCanvasView.ItemNameProperty, "ItemName");
                itemImage.SetBinding(GameItemCanvasView.IsVisibleProperty, "ItemImageIsVisible");
                itemImage.PaintSurface += ItemView_PaintSurfaceRequired;

                // Repaints only the slot whose current ItemName matches the item in the event, not
                // the whole list.
                GameItemStatusChangeEventHandler statusHandler = (s, e) =>
                {
                    if (string.Equals(itemImage.ItemName, e.Name))
                    {
                        itemImage.InvalidateSurface();
                    }
                };
                // Stored so the next buildItemListView call can detach it.
                gameMgr.ItemStatusUpdated += statusHandler;
                itemViewStatusHandlers.Add(statusHandler);

                // Three nested frames form the slot's coloured rings: the unit frame fills around
                // a 1-unit margin, the border frame fills around a 4-unit margin, and the inner
                // frame sits behind the image.
                ContentView innerFrame = new ContentView
                {
                    Margin = new Thickness(4),
                    Content = itemImage
                };
                innerFrame.SetBinding(ContentView.BackgroundColorProperty, "ItemInnerBackgroundColor");

                // Its bound background shows as the 4-unit ring around the inner frame.
                ContentView borderFrame = new ContentView
                {
                    Margin = new Thickness(1),
                    Content = innerFrame
                };
                borderFrame.SetBinding(ContentView.BackgroundColorProperty, "ItemBorderBackgroundColor");

                // アイテム表示領域
                ContentView unitFrame = new ContentView
                {
                    Content = borderFrame
                };

                unitFrame.SetBinding(ContentView.BackgroundColorProperty, "ItemUnitBackgroundColor");

                // アイテム表示領域用グリッド
                var itemGrid = new Grid();

                // One row and one column, holding only the unit frame.
                itemGrid.RowDefinitions.Add(new RowDefinition());
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition());

                // 高さは横幅の0.5625倍にする
                itemGrid.SetBinding(Grid.HeightRequestProperty, new Binding("Width", converter: new GameDoubleMultiplierConverter(), converterParameter: 0.5625, source: ItemCollectionView));

                // The slot's root view is the grid; the 0.5625 height ratio equals 576/1024, the
                // same shape as the game screen, so a 320-wide list gives 180-high slots.
                itemGrid.Add(unitFrame);

                // A first tap on a usable item toggles its selection and records its name; the
                // matching DoubleTapped handler below picks it up only if that record still holds.
                itemImage.SingleTapped += (s, e) =>
                {
                    // アイテム操作可能フラグ確認
                    if (!model.IsItemViewEnabled)
                    {
                        // 操作不可の場合は処理終了
                        return;
                    }

                    // アイテム操作可能状態取得
                    if (gameMgr.IsItemAcquired(e.ItemName) && gameMgr.GetItemConsumeCount(e.ItemName) > 0)
                    {
                        // ゲームメッセージ表示中の場合は消去
                        if (!string.IsNullOrEmpty(gameMgr.Message))
                        {
                            gameMgr.Message = null;
                        }

                        // ピックアップ済みの対象は何もしない（呼ばれることはない想定）
                        if (string.Equals(e.ItemName, pickupHandledItemName))
                        {
                            return;
                        }

                        // アイテム選択状態を更新
                        if (e.ItemName.Equals(gameMgr.CurrentSelectedItemName))
                        {
                            gameMgr.OnItemSelectRequired(null);
                        } else {
                            gameMgr.OnItemSelectRequired(e.ItemName);
                        }
                        // Recorded until a double tap uses it or DoubleTapTimeout clears it.
                        pickupHandledItemName = e.ItemName;
                    }
                };

                // A second tap within the timeout on the same usable item selects it and picks it
                // up; any other double tap does nothing.
                itemImage.DoubleTapped += (s, e) =>
                {
                    // アイテム操作可能フラグ確認
                    if (!model.IsItemViewEnabled)
                    {
                        // 操作不可の場合は処理終了
                        return;
                    }

                    // 選択記録済みのアイテムであれば
                    if (string.Equals(pickupHandledItemName, e.ItemName) && gameMgr.IsItemAcquired(e.ItemName) && gameMgr.GetItemConsumeCount(e.ItemName) > 0)
                    {
                        // ゲームメッセージ表示中の場合は消去
                        if (!string.IsNullOrEmpty(gameMgr.Message))
                        {
                            gameMgr.Message = null;
                        }

                        // アイテム選択状態を更新
                        gameMgr.OnItemSelectRequired(e.ItemName);

                        // アイテムをピックアップする
                        gameMgr.OnItemPickupRequired(e.ItemName);

                        // アイテムピックアップ記録を解除
                        pickupHandledItemName = null;
                    }
                };

                // Once the double-tap window expires, the record is cleared, so a later single tap
                // starts a fresh toggle.
                itemImage.DoubleTapTimeout += (s, e) =>
                {
                    // アイテムピックアップ記録を解除
                    pickupHandledItemName = null;
                };

                return itemGrid;
            });

            ItemCollectionView.ItemTemplate = itemTemplate;

            // New view models are created on every build; updateItemListStatus fills them in
            // afterwards.
            itemVmList = new List<ItemCollectionViewModel>();

            // 固定で20アイテム分の表示枠を用意する
            for (int i = 0; i < Constants.MAX_ITEM_NUM; i++)
            {
                // Each slot starts with the model's current double-tap timeout;
                // handleMenuButtonPushed updates it again later.
                itemVmList.Add(new ItemCollectionViewModel() { DoubleTapTimeoutMs = model.DoubleTapTimeoutMs });
            }

            // Setting ItemsSource after the template makes the collection view build one slot per
            // view model.
            ItemCollectionView.ItemsSource = itemVmList;
        }

        // アイテム選択状態を更新する
        private void updateItemListStatus()
        {
            // 取得順に取得済かどうかを判定して強調表示を行う
            for (int i = 0; i < gameMgr.ItemNameArrayOrderByAcquiredIndex.Length; i++)
            {
                #region アイテム表示状態設定
                // Requires ItemNameArrayOrderByAcquiredIndex to have no more names than
                // Constants.MAX_ITEM_NUM, because the same index is used into itemVmList.
                bool isSelected = gameMgr.ItemNameArrayOrderByAcquiredIndex[i].Equals(gameMgr.CurrentSelectedItemName);
                bool isUnconsumed = gameMgr.GetItemConsumeCount(gameMgr.ItemNameArrayOrderByAcquiredIndex[i]) > 0;

                // An unacquired name blanks its slot, so each slot shows the item at that
                // acquisition position only after it is acquired.
                if (gameMgr.IsItemAcquired(gameMgr.ItemNameArrayOrderByAcquiredIndex[i]))
                {
                    // 表示内容を更新
                    itemVmList[i].ItemName = gameMgr.ItemNameArrayOrderByAcquiredIndex[i];
                    itemVmList[i].ItemImageIsVisible = true;

                    // Selection is checked before consumption, so a selected item shows the red
                    // border at full opacity even when its consume count is zero.
                    if (isSelected)
                    {
                        // 選択状態
                        itemVmList[i].ItemImageOpacity = ITEM_IMAGE_SELECTABLE_OPACITY;
                        itemVmList[i].ItemInnerBackgroundColor = ITEM_ACQUIRED_INNER_COLOR;
                        itemVmList[i].ItemBorderBackgroundColor = ITEM_SELECTED_BORDER_COLOR;
                        itemVmList[i].ItemUnitBackgroundColor = ITEM_SELECTED_BORDER_COLOR;
                    }
                    else if (isUnconsumed)
                    {
                        // 未選択、かつ未消費状態
                        itemVmList[i].ItemImageOpacity = ITEM_IMAGE_SELECTABLE_OPACITY;
                        itemVmList[i].ItemBorderBackgroundColor = ITEM_UNSELECTED_BORDER_COLOR;
                        itemVmList[i].ItemInnerBackgroundColor = ITEM_ACQUIRED_INNER_COLOR;
                        itemVmList[i].ItemUnitBackgroundColor = ITEM_DEFAULT_BACKGROUND_COLOR;
                    }
                    else
                    {
                        // 未選択、かつ消費済み状態
                        itemVmList[i].ItemImageOpacity = ITEM_IMAGE_UNSELECTABLE_OPACITY;
                        // Used-up items stay visible at 0.2 opacity with a black border that
                        // blends into the black unit frame.
                        itemVmList[i].ItemBorderBackgroundColor = ITEM_UNSELECTABLE_BORDER_COLOR;
                        itemVmList[i].ItemInnerBackgroundColor = ITEM_ACQUIRED_INNER_COLOR;
                        itemVmList[i].ItemUnitBackgroundColor = ITEM_DEFAULT_BACKGROUND_COLOR;
                    }
                }
                else
                {
                    // 未取得状態
                    itemVmList[i].ItemName = null;
                    // Clearing ItemName makes ItemView_PaintSurfaceRequired fall back to the
                    // default image for the slot.
                    itemVmList[i].ItemImageIsVisible = false;
                    itemVmList[i].ItemInnerBackgroundColor = ITEM_UNACQUIRED_INNER_COLOR;
                    itemVmList[i].ItemBorderBackgroundColor = ITEM_UNACQUIRED_INNER_COLOR;
                    itemVmList[i].ItemUnitBackgroundColor = ITEM_UNSELECTED_BORDER_COLOR;
                }
                #endregion // アイテム表示状態設定
            }

            // 残り行を初期化する
            for (int i = gameMgr.ItemNameArrayOrderByAcquiredIndex.Length; i < Constants.MAX_ITEM_NUM; i++)
            {
                // Slots beyond the number of item names get the same blank state as unacquired
                // items.
                itemVmList[i].ItemName = null;
                itemVmList[i].ItemImageIsVisible = false;
                itemVmList[i].ItemInnerBackgroundColor = ITEM_UNACQUIRED_INNER_COLOR;
                itemVmList[i].ItemBorderBackgroundColor = ITEM_UNACQUIRED_INNER_COLOR;
                itemVmList[i].ItemUnitBackgroundColor = ITEM_UNSELECTED_BORDER_COLOR;
            }
        }

        public void AutoDataSave() {
            // Writes only while auto-save is enabled, which the code turns on after a new game or
            // a completed load and turns off at the end or on reset.
            if (model.IsAutoSaveEnabled) {
                gameMgr.SavePlayingData(model.AutoDataFilePath, null, false);
            }
        }

        public void Dispose() {
            // BGM is stopped before the audio resource is disposed; gameMgr is then null and
            // AudioOffMode's null check applies.
            gameMgr.StopBgm();
            model.AudioResource.Dispose();
            gameMgr = null;
        }

        public void HandlePagePopped()
        {
            // A sub-page leaves its request in model.RequestFlag; each handled case sets it back
            // to None so it runs only once. None or any other value does nothing.
            switch(model.RequestFlag) {
                case RequestType.Reset:
                    // Mirrors the constructor's start-up state: the engine is reset and every
                    // control waits for a new Started choice or a load.
                    gameMgr.OnResetRequired();
                    gameMgr.StopBgm();

                    updateItemListStatus();
                    HintButton.IsVisible = false;
                    MemoButton.IsVisible = false;
                    model.IsManualSaveEnabled = false;
                    model.IsAutoSaveEnabled = false;
                    model.IsResetEnabled = false;
                    model.IsItemViewEnabled = false;
                    model.RequestFlag = RequestType.None;
                    break;
                case RequestType.Load:
                    // The result comes back through DataLoadCompleted or DataLoadFailed, which
                    // update the message and the controls.
                    gameMgr.LoadPlayingData(model.DataFilePath, null);
                    model.RequestFlag = RequestType.None;
                    break;
                case RequestType.LoadFromAuto:
                    gameMgr.LoadPlayingData(model.AutoDataFilePath, null);
                    model.RequestFlag = RequestType.None;
                    break;
                case RequestType.Save:
                    gameMgr.SavePlayingData(model.DataFilePath, null, true);
                    model.RequestFlag = RequestType.None;
                    break;
            }

            // Cleared on every return, so the memo and menu buttons can push a page again.
            pushPageHandled = false;
        }

        // Give the combination of resources to be displayed in the arguments of this method and draw them on the association elements
        private void drawBitmapToCanvas(GameCanvasView canvasView, SKCanvas canvas, GameResourceParam baseStatusRes, GameResourceParam[] layerStatusResList)
        {
            // The view size is used by default, in device-independent units.
            double canvasWidth = canvasView.Width;
            double canvasHeight = canvasView.Height;

            // On mobile the canvas clip bounds are used instead, which measure the drawing surface
            // itself.
            if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // モバイル端末ではキャンバスのデバイスクリップ領域のサイズを用いる
                canvasWidth = canvas.DeviceClipBounds.Width;
                canvasHeight = canvas.DeviceClipBounds.Height;
            }

            // 拡大率を計算する
            // Calculate the expansion rate
            double expandRateW = (float) canvasWidth/ 1024;
            // The scale factors compare the canvas with the 1024x576 game screen; the smaller one
            // keeps the whole screen visible.
            double expandRateH = (float) canvasHeight/ 576;

            // Wider canvas: the height sets the scale and the screen is centred horizontally. For
            // example, 2048x900 gives rates 2.0 and 1.5625, so Expand is 1.5625 and X origin is
            // 1024 - 512*1.5625 = 224.
            if (expandRateW > expandRateH) {
                canvasView.Expand = expandRateH;
                // ゲーム画面の描画原点を設定する
                canvasView.GameScreenOriginX = (float) canvasWidth/ 2 - 512 * canvasView.Expand;
                canvasView.GameScreenOriginY = 0;
            } else {
                // Taller canvas: the width sets the scale and the screen is centred vertically.
                // For example, 1024x800 gives Expand 1.0 and Y origin 400 - 288 = 112.
                canvasView.Expand = expandRateW;
                // ゲーム画面の描画原点を設定する
                canvasView.GameScreenOriginX = 0;
                canvasView.GameScreenOriginY = (float) canvasHeight/ 2 - 288 * canvasView.Expand;
            }

            // Preset scenarios read images as assembly resources; others read them as raw files
            // bundled in the assembly, and both are combined with model.ResourceBaseUri below.
            GameResourceFileAttribute type = model.IsPreset ? GameResourceFileAttribute.ResourceInAssembly : GameResourceFileAttribute.RawFileInAssembly;

            // The canvas is scaled by the platform DPI factor from IGameSystemInfo before any
            // bitmap is drawn.
            IGameSystemInfo device = DependencyService.Get<IGameSystemInfo>();
            canvas.Scale((float) device.GetDpiScale()); // DPIを指定する

            // ベースステータス情報がない場合はキャンバスをクリアする
            if (baseStatusRes != null)
            {
                // Associative object data can be obtained as a stream type
                // 紐づけオブジェクトのデータをストリーム型で取得可能にする
                string resourceUri = NorleTor.Helper.ResourceHelper.CombineUri(type, model.ResourceBaseUri, baseStatusRes.Uri);
                // The stream, the Skia stream and the decoded bitmap are each disposed at the end
                // of this block.
                using (var baseStream = NorleTor.Helper.ResourceHelper.GetStream(type, resourceUri))
                using (var bitmapStream = new SKManagedStream(baseStream))
                {
                    // 元画像サイズに合わせた（1024x576）矩形を作成しておく
                    var baseSKRect = new EscapeGameFrameWork2.Resource.GameImageRect() { X = 0, Y = 0, Width = 1024, Height = 576}.ToSKRect(canvasView);

                    // The "bitmap" holds the content of the image as a bit map
                    // 「bitmap」には画像の内容がビットマップとして保持される
                    using var bitmap = SKBitmap.Decode(bitmapStream);

                    // Set the background image
                    // 背景画像をセットする
                    canvas.DrawBitmap(bitmap, baseSKRect, null);
                }
            }
            else
            {
                // キャンバスをクリアする
                canvas.Clear();
            }

            // Layers are drawn in array order over the base, so later entries appear on top of
            // earlier ones.
            foreach (var layerStatusRes in layerStatusResList)
            {
                // Associative object data can be obtained as a stream type
                // 紐づけオブジェクトのデータをストリーム型で取得可能にする
                string resourceUri = NorleTor.Helper.ResourceHelper.CombineUri(type, model.ResourceBaseUri, layerStatusRes.Uri);
                using (var baseStream = NorleTor.Helper.ResourceHelper.GetStream(type, resourceUri))
                using (var bitmapStream = new SKManagedStream(baseStream))
                {
                    // The "bitmap" holds the content of the image as a bit map
                    // 「bitmap」には画像の内容がビットマップとして保持される
                    using var bitmap = SKBitmap.Decode(bitmapStream);

                    // A layer without its own rectangle covers the full 1024x576 game screen;
                    // ToSKRect maps either rectangle with the canvas view's expansion and origin.
                    var picSKRect = layerStatusRes.ImageRect == null ? new EscapeGameFrameWork2.Resource.GameImageRect() { X = 0, Y = 0, Width = 1024, Height = 576 }.ToSKRect(canvasView) : layerStatusRes.ImageRect.ToSKRect(canvasView);

                    // Set the layer image
                    // レイヤー画像をセットする
                    canvas.DrawBitmap(bitmap, picSKRect, null);
                }
            }
        }

        private void updateMainViewPartsLayout()
        {
            // Side buttons are capped at 50 and otherwise take the smaller of width/14 and
            // height/8. For example, a 560x320 canvas gives min(50, 40, 40) = 40.
            double buttonW = Math.Min(OPERATION_BUTTON_MAX_WIDTH, Math.Min(this.MainView.Width / 14, this.MainView.Height / 8));
            // Direction buttons are capped at 130 and otherwise take the smaller of width/7 and
            // height/4. For example, a 560x320 canvas gives min(130, 80, 80) = 80.
            double directionButtonW = Math.Min(DIRECTION_BUTTON_MAX_THICKNESS, Math.Min(this.MainView.Width / 7, this.MainView.Height / 4));

            // Up/Left/Right/Down/CloseButtonの大きさと位置を調整
            CloseButton.WidthRequest = CloseButton.HeightRequest = LeftButton.WidthRequest = RightButton.WidthRequest = UpButton.HeightRequest = DownButtonStart.HeightRequest = DownButtonCenter.HeightRequest = DownButtonEnd.HeightRequest = buttonW;
            // Each direction button's long side uses directionButtonW, while its thickness was set
            // to buttonW above.
            LeftButton.HeightRequest = RightButton.HeightRequest = UpButton.WidthRequest = DownButtonStart.WidthRequest = DownButtonCenter.WidthRequest = DownButtonEnd.WidthRequest = directionButtonW;
            // The first and last down buttons are indented by one side-button width on their outer
            // edge.
            DownButtonStart.Margin = new Thickness(buttonW, 0, 0, 1);
            DownButtonCenter.Margin = new Thickness(0, 0, 0, 1);
            DownButtonEnd.Margin = new Thickness(0, 0, buttonW, 1);
            // The message is inset by the button thickness plus 3 on the left, right and bottom.
            MainViewMessage.Margin = new Thickness(buttonW + 3, 0, buttonW + 3, buttonW + 3);

            // Requests a new measure so the changed size requests take effect.
            this.InvalidateMeasure();
        }

        // 端末の横幅に合わせてフォントサイズ調整
        private void updateDisplayFontSize()
        {
            // By default the font size follows the full main display width as reported by
            // DeviceDisplay.
            double width = DeviceDisplay.Current.MainDisplayInfo.Width;
            // On Windows the page width is used instead, so the font size follows the window size;
            // OnSizeAllocated calls this method again when the window is resized.
            if (OperatingSystem.IsWindows()) {
                width = this.Width;
            }
            // Inner width is divided by 17, times 3, then by the longer of the title and the
            // longest item name, then by display density. For example, 1058 after margins gives
            // 186.7; with length 12 that is 15.6, and with density 2 it is 7.8.
            SelectedItemTitleLabel.FontSize = SelectedItemLabel.FontSize = (width - SelectedItemFrame.Margin.Left - SelectedItemFrame.Margin.Right - SelectedItemInnerFrame.Margin.Left - SelectedItemInnerFrame.Margin.Right - 2) / 17 * 3 / Math.Max(SELECTED_ITEM_LABEL_TITLE.Length, gameMgr.ItemDisplayNameMaxLength) / DeviceDisplay.Current.MainDisplayInfo.Density;
            // 既定サイズを下回らないようにする
            MainViewMessage.FontSize = SelectedItemLabel.FontSize > Device.GetNamedSize(NamedSize.Default, typeof(Label)) ? SelectedItemLabel.FontSize : Device.GetNamedSize(NamedSize.Default, typeof(Label));
        }

        // 表示倍率の取得
        private double getExpand()
        {
            // Culture names containing "ja" (such as ja-JP) get scale 1.0; every other culture
            // gets 1.8.
            var languageCode = "ja";
            var expandJapanese = 1.0;
            var expandOverseas = 1.8;

            // The resource culture takes precedence, then the UI culture, then the current
            // culture; if none is available the 1.8 scale is used.
            if (AppResources.Culture != null) {
                if (AppResources.Culture.Name.Contains(languageCode)) {
                    // systemCultureがjaの場合
                    return expandJapanese;
                } else {
                    // systemCultureがja以外の場合
                    return expandOverseas;
                }
            } else if (System.Globalization.CultureInfo.CurrentUICulture != null) {
                if (System.Globalization.CultureInfo.CurrentUICulture.Name.Contains(languageCode)) {
                    // CurrentUICultureがjaなら
                    return expandJapanese;
                } else {
                    // CurrentUICultureがja以外
                    return expandOverseas;
                }
            } else if (System.Globalization.CultureInfo.CurrentCulture != null) {
                if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains(languageCode)) {
                    // CurrentCultureがjaなら
                    return expandJapanese;
                } else {
                    // CurrentCultureがja以外
                    return expandOverseas;
                }
            } else {
                // いずれのCultureも取得できない場合は海外向けの倍率とする
                return expandOverseas;
            }
        }

        #region 終了前インタースティシャル広告関係
        // 終了前インタースティシャル広告表示後の終了画面遷移制御
        private void interstitialForQuitTiming_OnInterstitialLoaded(object sender, EventArgs e)
        {
            // Shows the quit ad once it has loaded; closing it leads to
            // afterInterstitialForQuitTiming.
            CrossMauiMTAdmob.Current.ShowInterstitial();
        }

        private void interstitialForQuitTiming_OnInterstitialFailedToLoad(object sender, EventArgs e)
        {
            // A failed load still finishes the quit sequence.
            afterInterstitialForQuitTiming();
        }

        private void interstitialForQuitTiming_OnInterstitialFailedToShow(object sender, EventArgs e)
        {
            afterInterstitialForQuitTiming();
        }

        private void interstitialForQuitTiming_OnInterstitialClosed(object sender, EventArgs e)
        {
            afterInterstitialForQuitTiming();
        }

        private void afterInterstitialForQuitTiming()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Detached so that the hint ad, which uses the same plugin events, does not also
                // trigger the quit handling.
                CrossMauiMTAdmob.Current.OnInterstitialLoaded -= interstitialForQuitTiming_OnInterstitialLoaded;
                CrossMauiMTAdmob.Current.OnInterstitialFailedToLoad -= interstitialForQuitTiming_OnInterstitialFailedToLoad;
                CrossMauiMTAdmob.Current.OnInterstitialFailedToShow -= interstitialForQuitTiming_OnInterstitialFailedToShow;
                CrossMauiMTAdmob.Current.OnInterstitialClosed -= interstitialForQuitTiming_OnInterstitialClosed;
            }

            // Reached after the ad finishes or fails, or directly on platforms without ads.
            App.IsLaunchPageVisible = true;
        }
        #endregion // 終了前インタースティシャル広告関係

        #region 汎用的な処理
        // タイマーを動作させ、指定の時間経過後に実行する処理を組み込む
        private void execTimer(double timeSpanMs, Action preStartAct, EventHandler tickEvent)
        {
            // Only one timer runs at a time; a call made while it is running is dropped entirely,
            // including its preStartAct.
            if (timer != null && timer.IsRunning)
            {
                return;
            }
            // preStartAct runs synchronously before the timer starts, for example the blink colour
            // or the pickup record.
            preStartAct();
            // Each call creates a fresh timer in place of the last one, so earlier Tick handlers
            // never carry over.
            timer = Dispatcher.CreateTimer();
            timer.Interval = TimeSpan.FromMilliseconds(timeSpanMs);
            timer.Tick += (s, e) =>
            {
                // This handler is added before tickEvent, so the timer is stopped first and
                // tickEvent runs once only, after timeSpanMs.
                timer.Stop();
            };
            // The caller's tick action, such as clearButtonColor or clearing the pickup record,
            // runs once the interval has passed.
            timer.Tick += tickEvent;
            timer.Start();
        }
        #endregion // 汎用的な処理
    }
}
