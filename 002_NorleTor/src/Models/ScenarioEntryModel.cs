namespace NorleTor.Models
{
    /// <summary>
    /// ゲームシナリオデータのエントリー（一覧）モデルです。
    /// </summary>
    public class ScenarioEntryModel
    {
        /// <summary>
        /// No（番号）を取得または設定する。
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// プリセットデータかどうかを示す値を取得または設定する。
        /// </summary>
        public bool IsPreset { get; set; }

        /// <summary>
        /// リソースファイルの取得基準を取得または設定する。
        /// </summary>
        public string ResourceBaseUri { get; set; }

        /// <summary>
        /// ユーザデータの保存基準を取得または設定する。
        /// </summary>
        public string StorageBaseUri { get; set; }

        /// <summary>
        /// ダウンロード済みデータのサムネイル画像ファイルを取得または設定する。
        /// </summary>
        public string ThumbnailResourceUri { get; set; }

        /// <summary>
        /// ダウンロード対象ZIPファイルを取得または設定する。
        /// </summary>
        public string ZipFilename { get; set; }

        /// <summary>
        /// ダウンロード対象ZIPファイルのパスワードを取得または設定する。
        /// </summary>
        public string ZipPassword { get; set; }

        /// <summary>
        /// 背景カラーを取得または設定する。
        /// </summary>
        public string BackgroundColor { get; set; } = "#6a573c";

        /// <summary>
        /// 外枠カラーを取得または設定する。
        /// </summary>
        public string BorderColor { get; set; } = "#f5f4cd";

        /// <summary>
        /// 内枠カラーを取得または設定する。
        /// </summary>
        public string InnerColor { get; set; } = "#4b4238";

        /// <summary>
        /// メニュー上のボタンカラーを取得または設定する。
        /// </summary>
        public string ButtonColor { get; set; } = "#50aba9";

        /// <summary>
        /// メニュー上のボタンの文字カラーを取得または設定する。
        /// </summary>
        public string ButtonTextColor { get; set; } = "#4b4b4b";

        /// <summary>
        /// メニュー上のボタンの背景カラーを取得または設定する。
        /// </summary>
        public string ButtonBackgroundColor { get; set; } = "#ffffff";

        /// <summary>
        /// メニュー上のボタンが点滅状態のときのボタンの背景カラーを取得または設定する。
        /// </summary>
        public string ButtonBlinkColor { get; set; } = "#ffffff";


        /// <summary>
        /// 選択中アイテムエリアの内枠カラーを取得または設定する。
        /// </summary>
        public string SelectedItemAreaInnerColor { get; set; } = "#4b4238";

        /// <summary>
        /// 選択中アイテムエリアの文字カラーを取得または設定する。
        /// </summary>
        public string SelectedItemTextColor { get; set; } = "#ffffff";

        /// <summary>
        /// アイテムの一覧エリアの背景カラーを取得または設定する。
        /// </summary>
        public string ItemListBackgroundColor { get; set; } = "#497937";

        /// <summary>
        /// メニューエリアの内枠カラーを取得または設定する。
        /// </summary>
        public string MenuInnerColor { get; set; } = "#4b4238";

        /// <summary>
        /// タイトルの文字カラーを取得または設定する。
        /// </summary>
        public string TitleTextColor { get; set; } = "#ffffff";

        /// <summary>
        /// メニュー上のボタンのデフォルト状態がダークモードかどうかを取得または設定する。
        /// </summary>
        public bool IsButtonResourceBlack { get; set; } = true;

        /// <summary>
        /// メニューコントロールの内側カラーを取得または設定する。
        /// </summary>
        public string? MenuControlInnerColor { get; set; } = null;

        /// <summary>
        /// メモツールの内側カラーを取得または設定する。
        /// </summary>
        public string? MemoToolInnerColor { get; set; } = null;
    }
}
