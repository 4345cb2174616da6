// Stands in for Plugin.MauiMTAdmob's CrossMauiMTAdmob (interstitial ads). No ad network here: every load fails.
namespace Plugin.MauiMTAdmob
{
    /// <summary>
    /// 広告サービスの入口
    /// </summary>
    public static class CrossMauiMTAdmob
    {
        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static MauiMTAdmobService Current { get; } = new MauiMTAdmobService();
    }

    /// <summary>
    /// インタースティシャル広告 (広告網が無いので読み込みは必ず失敗する)
    /// </summary>
    public class MauiMTAdmobService
    {
        /// <summary>
        /// 読み込み完了 (ここでは起きない)
        /// </summary>
        public event EventHandler OnInterstitialLoaded;

        /// <summary>
        /// 読み込み失敗
        /// </summary>
        public event EventHandler OnInterstitialFailedToLoad;

        /// <summary>
        /// 表示失敗
        /// </summary>
        public event EventHandler OnInterstitialFailedToShow;

        /// <summary>
        /// 広告が閉じられた (ここでは起きない)
        /// </summary>
        public event EventHandler OnInterstitialClosed;

        /// <summary>
        /// 読み込み (呼び出しから戻った後で OnInterstitialFailedToLoad を起こす)
        /// </summary>
        /// <param name="adUnitId">広告ユニットID</param>
        public void LoadInterstitial(string adUnitId)
        {
            Post(() => OnInterstitialFailedToLoad?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// 表示 (読み込み済みの広告が無いので、戻った後で OnInterstitialFailedToShow を起こす)
        /// </summary>
        public void ShowInterstitial()
        {
            Post(() => OnInterstitialFailedToShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// 呼び出し元のスレッド (UI スレッド) に後から実行させる
        /// </summary>
        private static void Post(Action action)
        {
            IDispatcher dispatcher = Dispatcher.GetForCurrentThread();
            SynchronizationContext context = SynchronizationContext.Current;
            if (dispatcher != null)
            {
                dispatcher.Dispatch(action);
            }
            else if (context != null)
            {
                context.Post(_ => action(), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(_ => action());
            }
        }
    }
}
