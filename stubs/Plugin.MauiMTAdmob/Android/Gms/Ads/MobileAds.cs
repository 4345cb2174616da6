// Stands in for Android.Gms.Ads.MobileAds (the ad SDK entry the app's MainActivity starts). No ad network here.
using Android.Content;

namespace Android.Gms.Ads
{
    /// <summary>
    /// 広告 SDK の初期化
    /// </summary>
    public static class MobileAds
    {
        /// <summary>
        /// 初期化 (広告網が無いので、することはない)
        /// </summary>
        /// <param name="context">アプリの Context</param>
        public static void Initialize(Context context)
        {
        }
    }
}
