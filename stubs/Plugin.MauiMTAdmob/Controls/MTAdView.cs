// Stands in for Plugin.MauiMTAdmob's MTAdView banner. No ad network here: the banner stays empty.
using Plugin.MauiMTAdmob.Extra;

namespace Plugin.MauiMTAdmob.Controls
{
    /// <summary>
    /// バナー広告の枠 (中身は空)
    /// </summary>
    public class MTAdView : ContentView
    {
        /// <summary>
        /// 広告ユニットID
        /// </summary>
        public static readonly BindableProperty AdsIdProperty =
            BindableProperty.Create(nameof(AdsId), typeof(string), typeof(MTAdView), null);

        /// <summary>
        /// 広告サイズ
        /// </summary>
        public static readonly BindableProperty AdSizeProperty =
            BindableProperty.Create(nameof(AdSize), typeof(BannerSize), typeof(MTAdView), BannerSize.Banner);

        /// <summary>
        /// 広告ユニットID
        /// </summary>
        public string AdsId
        {
            get => (string)GetValue(AdsIdProperty);
            set => SetValue(AdsIdProperty, value);
        }

        /// <summary>
        /// 広告サイズ
        /// </summary>
        public BannerSize AdSize
        {
            get => (BannerSize)GetValue(AdSizeProperty);
            set => SetValue(AdSizeProperty, value);
        }
    }
}
