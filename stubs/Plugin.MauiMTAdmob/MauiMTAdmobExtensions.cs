// Stands in for Plugin.MauiMTAdmob's UseMauiMTAdmob() app-builder hook.
namespace Plugin.MauiMTAdmob
{
    /// <summary>
    /// MauiAppBuilder への登録
    /// </summary>
    public static class MauiMTAdmobExtensions
    {
        /// <summary>
        /// 広告サービスを登録する
        /// </summary>
        /// <param name="builder">ビルダー</param>
        /// <returns>同じビルダー</returns>
        public static MauiAppBuilder UseMauiMTAdmob(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton(CrossMauiMTAdmob.Current);
            return builder;
        }
    }
}
