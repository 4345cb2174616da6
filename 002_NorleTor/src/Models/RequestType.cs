using NorleTor.ViewModels;

namespace NorleTor.Models
{
    /// <summary>
    /// リクエスト種別
    /// </summary>
    public enum RequestType
    {
        /// <summary>
        /// 未定義
        /// </summary>
        None = 0,

        /// <summary>
        /// 保存
        /// </summary>
        Save = 1,

        /// <summary>
        /// 読み込み
        /// </summary>
        Load = 2,

        /// <summary>
        /// 自動保存ファイルの読み込み
        /// </summary>
        LoadFromAuto = 3,

        /// <summary>
        /// リセット
        /// </summary>
        Reset = 4,
    }
}
