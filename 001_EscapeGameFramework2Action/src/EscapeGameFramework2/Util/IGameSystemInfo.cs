namespace EscapeGameFrameWork2.Util
{
    /// <summary>
    /// 実行環境の情報提供インターフェース
    /// </summary>
    public interface IGameSystemInfo
    {
        /// <summary>
        /// アプリケーションバージョンを取得する。
        /// </summary>
        string GetAppVersionString();
        /// <summary>
        /// 外部ストレージのダウンロード先ディレクトリを取得する。
        /// </summary>
        string GetExternalStorageDownloadDirectory();
        /// <summary>
        /// DPIスケールを取得する。
        /// </summary>
        double GetDpiScale();
    }
}
