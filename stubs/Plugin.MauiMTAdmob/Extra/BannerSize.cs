// Stands in for the banner size choices of Plugin.MauiMTAdmob (namespace Plugin.MauiMTAdmob.Extra).
namespace Plugin.MauiMTAdmob.Extra
{
    /// <summary>
    /// バナー広告のサイズ
    /// </summary>
    public enum BannerSize
    {
        /// <summary>
        /// 横長バナー
        /// </summary>
        Banner,

        /// <summary>
        /// レクタングル
        /// </summary>
        Rectangle,

        /// <summary>
        /// ミディアムレクタングル
        /// </summary>
        MediumRectangle,
    }
}
