using CommunityToolkit.Mvvm.Messaging;
using EscapeGameFrameWork2.Hint;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Scenario;
using NorleTor.Helper;
using NorleTor.Models;

namespace NorleTor.ViewModels;

/// <summary>
/// メインページのモデル
/// </summary>
public class MainPageModel
{
    /// <summary>
    /// 環境データモデル
    /// </summary>
    private EnvironmentDataModel evModel;

    /// <summary>
    /// シナリオ登録データモデル
    /// </summary>
    private ScenarioEntryModel entryModel;

    /// <summary>
    /// シナリオデータモデル
    /// </summary>
    private ScenarioDataModel sceModel;

    private OperationModel ope;

    /// <summary>
    /// 選択されたシナリオのNo
    /// ゲームの途中経過は、このNoをキーとして格納される
    /// </summary>
    public string ScenarioNo => entryModel.No;

    /// <summary>
    /// シナリオ本体
    /// </summary>
    public GameScenario ScenarioBody => sceModel.ScenarioBody;

    // UI
    #region カラー

    /// <summary>
    /// 全体背景色
    /// </summary>
    public Color BackgroundColor => Color.FromArgb(entryModel.BackgroundColor);

    /// <summary>
    /// 全体枠線色
    /// </summary>
    public Color BorderColor => Color.FromArgb(entryModel.BorderColor);

    /// <summary>
    /// 全体内線色
    /// </summary>
    public Color InnerColor => Color.FromArgb(entryModel.InnerColor);

    /// <summary>
    /// ボタン文字色
    /// </summary>
    public Color ButtonColor => Color.FromArgb(entryModel.ButtonColor);

    /// <summary>
    /// ボタン背景色
    /// </summary>
    public Color ButtonBackgroundColor => Color.FromArgb(entryModel.ButtonBackgroundColor);

    /// <summary>
    /// ボタン点滅色
    /// </summary>
    public Color ButtonBlinkColor => Color.FromArgb(entryModel.ButtonBlinkColor);

    /// <summary>
    /// 選択項目エリア内線色
    /// </summary>
    public Color SelectedItemAreaInnerColor => Color.FromArgb(entryModel.SelectedItemAreaInnerColor);

    /// <summary>
    /// 選択項目テキスト色
    /// </summary>
    public Color SelectedItemTextColor => Color.FromArgb(entryModel.SelectedItemTextColor);

    /// <summary>
    /// アイテムリスト背景色
    /// </summary>
    public Color ItemListBackgroundColor => Color.FromArgb(entryModel.ItemListBackgroundColor);

    /// <summary>
    /// 黒白ボタン名
    /// メモアイコン、メニューアイコン、ヒントアイコンの白黒どちらを読み込むか判断する
    /// </summary>
    private string blackOrWhite => entryModel.IsButtonResourceBlack ? "black" : "white";

    /// <summary>
    /// メモアイコンのファイルパス
    /// </summary>
    public string MemoIconFilePath => @$"Images.memoicon_{blackOrWhite}.png";

    /// <summary>
    /// メニューアイコンのファイルパス
    /// </summary>
    public string MenuIconFilePath => @$"Images.menuicon_{blackOrWhite}.png";

    /// <summary>
    /// ヒントアイコンのファイルパス
    /// </summary>
    public string HintIconFilePath => @$"Images.hinticon_{blackOrWhite}.png";

    /// <summary>
    /// トップに戻るアイコンのファイルパス
    /// </summary>
    public string ReturnToTopIconFilePath => @$"Images.returntotopicon_{blackOrWhite}.png";

    /// <summary>
    /// メモアイコン単体ファイル名
    /// </summary>
    public string MemoIconFileName => $@"memoicon_{blackOrWhite}.png";

    /// <summary>
    /// メニューアイコン単体ファイル名
    /// </summary>
    public string MenuIconFileName => $@"menuicon_{blackOrWhite}.png";

    /// <summary>
    /// ヒントアイコン単体ファイル名
    /// </summary>
    public string HintIconFileName => $@"hinticon_{blackOrWhite}.png";

    /// <summary>
    /// トップに戻るアイコン単体ファイル名
    /// </summary>
    public string ReturnToTopIconFileName => $@"returntotopicon_{blackOrWhite}.png";

    /// <summary>
    /// 上アイコン単体ファイル名
    /// </summary>
    public string UpIconFileName => $@"upicon_{blackOrWhite}.png";

    /// <summary>
    /// 下アイコン単体ファイル名
    /// </summary>
    public string DownIconFileName => $@"downicon_{blackOrWhite}.png";

    /// <summary>
    /// 左アイコン単体ファイル名
    /// </summary>
    public string LeftIconFileName => $@"lefticon_{blackOrWhite}.png";

    /// <summary>
    /// 右アイコン単体ファイル名
    /// </summary>
    public string RightIconFileName => $@"righticon_{blackOrWhite}.png";

    /// <summary>
    /// 閉じるアイコン単体ファイル名
    /// </summary>
    public string CloseIconFileName => $@"closeicon_{blackOrWhite}.png";

    #endregion

    // UI以外
    #region リソース

    /// <summary>
    /// 画像データリスト
    /// キーとして画像データ名、値として GameResourceParam を持つ
    /// </summary>
    public Dictionary<string, GameResourceParam> ImageResourceList
        => sceModel.ImageResourceList;

    /// <summary>
    /// 音声データ
    /// </summary>
    public EscapeGameFrameWork2.IGameAudioPlayer AudioResource
        => sceModel.AudioResource;

    /// <summary>
    /// ヒントデータリスト
    /// </summary>
        public List<GameHintParam> HintDataList
            => sceModel.HintDataList;

    /// <summary>
    /// プリセットかどうか
    /// </summary>
    public bool IsPreset
        => entryModel.IsPreset;

    /// <summary>
    /// リソースの格納元
    /// アセットまたはZIP内ファイルへのURI
    /// </summary>
    public string ResourceBaseUri
        => entryModel.ResourceBaseUri;

    /// <summary>
    /// シナリオデータの格納先フォルダパス
    /// </summary>
    public string DataFolderPath
        => ResourceHelper.CombineUri(GameResourceFileAttribute.File, FileSystem.Current.AppDataDirectory, entryModel.StorageBaseUri);

    /// <summary>
    /// 途中経過データファイルのパス
    /// </summary>
    public string DataFilePath
        => ResourceHelper.CombineUri(GameResourceFileAttribute.File, entryModel.StorageBaseUri, Constants.DATA_FILENAME);

    /// <summary>
    /// オートセーブデータファイルのパス
    /// </summary>
    public string AutoDataFilePath
        => ResourceHelper.CombineUri(GameResourceFileAttribute.File, entryModel.StorageBaseUri, Constants.AUTODATA_FILENAME);

    /// <summary>
    /// BGM設定ミュートかどうか
    /// </summary>
    public bool IsBgmMuted
        => evModel.IsBgmMuted;

    /// <summary>
    /// BGM設定音量
    /// </summary>
    public double BgmVolume
        => evModel.BgmVolume;

    /// <summary>
    /// SE設定ミュートかどうか
    /// </summary>
    public bool IsSeMuted
        => evModel.IsSeMuted;

    /// <summary>
    /// SE設定音量
    /// </summary>
    public double SeVolume
        => evModel.SeVolume;

    /// <summary>
    /// ダブルタップを成立させる連続タップ猶予ミリ秒数
    /// </summary>
    public double DoubleTapTimeoutMs
        => evModel.DoubleTapTimeoutMs;

    #endregion

    #region 操作信号

    /// <summary>
    /// 手動セーブ有効フラグ
    /// </summary>
    public bool IsManualSaveEnabled
    {
        set
        {
            ope.IsManualSaveEnabled = value;
        }
    }

    /// <summary>
    /// リセット有効フラグ
    /// </summary>
    public bool IsResetEnabled
    {
        set
        {
            ope.IsResetEnabled = value;
        }
    }

    /// <summary>
    /// ページ遷移ステータス
    /// </summary>
    public RequestType RequestFlag
    {
        get => ope.RequestFlag;
        set
        {
            ope.RequestFlag = value;
        }
    }

    /// <summary>
    /// アイテム表示モードフラグ
    /// </summary>
    public bool IsItemViewEnabled { get; set; }

    /// <summary>
    /// オートセーブ動作可否
    /// </summary>
    public bool IsAutoSaveEnabled { get; set; }

    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="evModel">環境データモデル</param>
    /// <param name="curEntryModel">選択されたシナリオデータモデル</param>
    /// <param name="sceModel">シナリオデータモデル</param>
    /// <param name="ope">操作モデル</param>
    public MainPageModel(EnvironmentDataModel evModel, ScenarioEntryModel curEntryModel, 
        ScenarioDataModel sceModel, OperationModel ope)
    {
        this.evModel = evModel;
        entryModel = curEntryModel;
        this.sceModel = sceModel;
        this.ope = ope;
    }
}
