using NorleTor.Models;

namespace NorleTor.Helpler
{
    /// <summary>
    /// ダウンロードタスクタイプ
    /// </summary>
    public enum DownloadTaskType
    {
        /// <summary>
        /// ダウンロード
        /// </summary>
        DOWNLOAD = 0,

        /// <summary>
        /// アンチップ化
        /// </summary>
        UNZIP = 1,
    }

    /// <summary>
    /// レビュー要求インターフェース
    /// </summary>
    public interface IRequireReview
    {
        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        string DialogTitle { get; set; }

        /// <summary>
        /// ダイアログメッセージ
        /// </summary>
        string DialogText { get; set; }

        /// <summary>
        /// ダイアログOKボタンラベル
        /// </summary>
        string DialogOkLabel { get; set; }

        /// <summary>
        /// ダイアログキャンセルボタンラベル
        /// </summary>
        string DialogCancelLabel { get; set; }

        /// <summary>
        /// ダイアログ呼び出し
        /// </summary>
        void Execute();
    }
}
