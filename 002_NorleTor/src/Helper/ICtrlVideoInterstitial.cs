namespace NorleTor.Helper
{
    /// <summary>
    /// ビデオインタースティシャル広告インターフェース
    /// </summary>
    public interface ICtrlVideoInterstitial
    {
        /// <summary>
        /// 初期化
        /// 広告動画準備
        /// </summary>
        void Initialize();

        /// <summary>
        /// 広告の表示
        /// </summary>
        void Show();

        /// <summary>
        /// 広告の読み込み
        /// </summary>
        void Load();

        /// <summary>
        /// ビデオインタースティシャル広告が取得できているか
        /// </summary>
        bool IsInterstitialAdReady { get; }

        /// <summary>
        /// ビデオインタースティシャル広告読み込み完了イベント
        /// </summary>
        event EventHandler InterstitialAdReady;

        /// <summary>
        /// ビデオインタースティシャル広告読み込みエラー時イベント
        /// </summary>
        event EventHandler InterstitialAdErrorOccurred;

        /// <summary>
        /// ビデオインタースティシャル広告閉鎖時イベント
        /// </summary>
        event EventHandler InterstitialAdClosed;

        /// <summary>
        /// ビデオインタースティシャル広告表示エラー
        /// </summary>
        event EventHandler InterstitialAdDisplayErrorOccurred;
    }
}
