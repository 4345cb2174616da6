namespace NorleTor.Helper
{
    /// <summary>
    /// インタースティシャル広告インターフェース
    /// </summary>
    public interface ICtrlInterstitial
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
        /// インタースティシャル広告が取得できているか
        /// </summary>
        bool IsInterstitialAdReady { get; }

        /// <summary>
        /// インタースティシャル広告読み込み完了イベント
        /// </summary>
        event EventHandler InterstitialAdReady;

        /// <summary>
        /// インタースティシャル広告読み込みエラー時イベント
        /// </summary>
        event EventHandler InterstitialAdErrorOccurred;

        /// <summary>
        /// インタースティシャル広告閉鎖時イベント
        /// </summary>
        event EventHandler InterstitialAdClosed;

        /// <summary>
        /// インタースティシャル広告表示エラー
        /// </summary>
        event EventHandler InterstitialAdDisplayErrorOccurred;
    }
}
