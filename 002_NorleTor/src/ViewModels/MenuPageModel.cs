/*
 * Backs the in-game menu by exposing scenario colours and identity, save and load button
 * visibility, and the audio and double-tap settings. Setting changes are written into the
 * environment data model, and for audio they are copied onto the game manager when one is present,
 * then announced. The game manager is optional throughout and is guarded by null checks, whereas
 * entryModel, ope and evModel are used directly and must be supplied. Slider limits are exposed as
 * fixed properties, and the setters themselves do no clamping.
 */
using System.ComponentModel;
using EscapeGameFrameWork2;
using NorleTor.Models;
using NorleTor.Helper;
using EscapeGameFrameWork2.Resource;
using Microsoft.Maui.Graphics;

namespace NorleTor.ViewModels
{
    /// <summary>
    /// メニューのビューモデル
    /// </summary>
    public class MenuPageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 環境データモデル
        /// </summary>
        private EnvironmentDataModel evModel;

        /// <summary>
        /// シナリオ情報モデル
        /// </summary>
        private ScenarioEntryModel entryModel;

        /// <summary>
        /// Operationモデル
        /// </summary>
        private OperationModel ope;

        /// <summary>
        /// ゲームマネージャ
        /// </summary>
        private GameManager gameMgr;

        /// <summary>
        /// PropertyChanged有効ハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// シナリオ番号のバインドプロパティ
        /// </summary>
        public string ScenarioNo { get { return entryModel.No; } }

        /// <summary>
        /// シナリオバージョンのバインドプロパティ
        /// </summary>
        public string ScenarioVersion => this.gameMgr?.ScenarioVersion;

        /// <summary>
        /// 背景色のバインドプロパティ
        /// </summary>
        public Color BackgroundColor { get { return Color.FromArgb(entryModel.BackgroundColor); } }

        /// <summary>
        /// 枠線の色のバインドプロパティ
        /// </summary>
        public Color BorderColor { get { return Color.FromArgb(entryModel.BorderColor); } }

        /// <summary>
        ///  メニュー領域の色のバインドプロパティ
        /// </summary>
        public Color MenuInnerColor { get { return Color.FromArgb(entryModel.MenuInnerColor); } }

        /// <summary>
        ///  メニュー内の操作対象領域の色のバインドプロパティ
        /// </summary>
        public Color MenuControlInnerColor
        {
            get
            {
                // Unlike the memo screen, which falls back to InnerColor, this falls back to the
                // border colour.
                if (string.IsNullOrEmpty(entryModel.MenuControlInnerColor)) // 色未設定ならば枠線の色
                    return Color.FromArgb(entryModel.BorderColor);
                else
                    return Color.FromArgb(entryModel.MenuControlInnerColor);
            }
        }

        /// <summary>
        /// ボタンの色のバインドプロパティ
        /// </summary>
        public Color ButtonColor { get { return Color.FromArgb(entryModel.ButtonColor); } }

        /// <summary>
        /// ボタン文字列の色のバインドプロパティ
        /// </summary>
        public Color ButtonTextColor { get { return Color.FromArgb(entryModel.ButtonTextColor); } }

        /// <summary>
        /// メニューページの文字列の色のバインドプロパティ
        /// </summary>
        public Color TitleTextColor { get { return Color.FromArgb(entryModel.TitleTextColor); } }

        /// <summary>
        /// 手動保存ボタンの非表示要否のバインドプロパティ
        /// </summary>
        public bool IsManualSaveEnabled
        {
            get { return ope.IsManualSaveEnabled; }
        }

        /// <summary>
        /// 再開ボタンの非表示要否のバインドプロパティ
        /// </summary>
        public bool IsLoadEnabled
        {
            get
            {
                // The manual save file is named "Manu.dat" under StorageBaseUri.
                var playerDataPath = ResourceHelper.CombineUri(GameResourceFileAttribute.Storage,
                                                               entryModel.StorageBaseUri, Constants.DATA_FILENAME);

                // The path joins only StorageBaseUri and the file name, with no app-data root,
                // unlike the memo page path. The game manager decides whether the file counts as
                // resumable, and the button reports false when no manager is attached.
                return this.gameMgr?.CheckPlayingDataFile(playerDataPath) ?? false;
            }
        }

        /// <summary>
        /// オートセーブからの再開ボタンの非表示要否のバインドプロパティ
        /// </summary>
        public bool IsLoadFromAutoEnabled
        {
            get
            {
                var playerDataPath = ResourceHelper.CombineUri(GameResourceFileAttribute.Storage,
                                                               entryModel.StorageBaseUri, Constants.AUTODATA_FILENAME);

                // The same check runs against the auto-save file name, so the manual and auto
                // resume buttons are decided independently.
                return this.gameMgr?.CheckPlayingDataFile(playerDataPath) ?? false;
            }
        }

        /// <summary>
        /// 初めからボタンの非表示要否のバインドプロパティ
        /// </summary>
        public bool IsResetEnabled
        {
            get { return ope.IsResetEnabled; }
        }

        /// <summary>
        /// メニューページのフラグのバインドプロパティ
        /// </summary>
        public RequestType RequestFlag
        {
            // This is write-only: the menu only posts requests into the OperationModel, the same
            // type the launch model reads RequestFlag back from.
            set { ope.RequestFlag = value; }
        }

        /// <summary>
        /// シナリオBGMのミュートのバインドプロパティ
        /// </summary>
        public bool IsBgmMuted
        {
            get { return evModel.IsBgmMuted; }
            set
            {
                // The environment model is updated first, so the setting is kept even with no game
                // running. A running game, if any, gets the value next, and then the event fires
                // on every set, even when the value is unchanged.
                evModel.IsBgmMuted = value;
                if (this.gameMgr != null)
                    this.gameMgr.IsBgmMuted = value;
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsBgmMuted)));
            }
        }

        /// <summary>
        /// シナリオBGMのボリュームのバインドプロパティ
        /// </summary>
        public double BgmVolume
        {
            get { return evModel.BgmVolume; }
            set
            {
                // This follows the same pattern, and the value passes through without being
                // clamped to MinVolume..MaxVolume, so only the bound control limits the range.
                evModel.BgmVolume = value;
                if (this.gameMgr != null)
                    this.gameMgr.BgmVolume = value;
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.BgmVolume)));
            }
        }

        /// <summary>
        /// シナリオSEのミュートのバインドプロパティ
        /// </summary>
        public bool IsSeMuted
        {
            get { return evModel.IsSeMuted; }
            set
            {
                evModel.IsSeMuted = value;
                if (this.gameMgr != null)
                    this.gameMgr.IsSeMuted = value;
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.IsSeMuted)));
            }
        }

        /// <summary>
        /// シナリオSEのボリュームのバインドプロパティ
        /// </summary>
        public double SeVolume
        {
            get { return evModel.SeVolume; }
            set
            {
                evModel.SeVolume = value;
                if (this.gameMgr != null)
                    this.gameMgr.SeVolume = value;
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.SeVolume)));
            }
        }

        /// <summary>
        /// ダブルタップタイムアウトのバインドプロパティ
        /// </summary>
        public double DoubleTapTimeoutMs
        {
            get { return evModel.DoubleTapTimeoutMs; }
            set
            {
                // Unlike the audio settings, this value is stored only in the environment model
                // and is not pushed to the game manager.
                evModel.DoubleTapTimeoutMs = value;
                if (PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.DoubleTapTimeoutMs)));
            }
        }

        /// <summary>
        /// ダブルタップタイムアウトの上限値
        /// </summary>
        public double MaxDoubleTapTimeoutMs => 500d;

        /// <summary>
        /// ダブルタップタイムアウトの下限値
        /// </summary>
        public double MinDoubleTapTimeoutMs => 50d;

        /// <summary>
        /// ボリュームの上限値
        /// </summary>
        public double MaxVolume => GameAudioPlayer.MAX_VOLUME;

        /// <summary>
        /// ボリュームの下限値
        /// </summary>
        public double MinVolume => GameAudioPlayer.MIN_VOLUME;


        /// <summary>
        /// ダブルタップタイムアウトの変位量
        /// </summary>
        public double IncDoubleTapTimeoutMs => 50d;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="evModel">環境データモデル</param>
        /// <param name="entryModel">シナリオ情報モデル</param>
        /// <param name="ope">Operationモデル</param>
        /// <param name="gameMgr">ゲームマネージャ</param>
        public MenuPageModel(EnvironmentDataModel evModel, ScenarioEntryModel entryModel, OperationModel ope, GameManager gameMgr)
        {
            // The constructor only stores references; nothing is read until a binding calls a
            // getter.
            this.evModel = evModel;
            this.entryModel = entryModel;
            this.ope = ope;
            this.gameMgr = gameMgr;
        }

    }
}
