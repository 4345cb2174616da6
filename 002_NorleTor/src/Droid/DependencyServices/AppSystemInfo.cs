/*
 * Supplies Android-specific environment values to shared game code through the IGameSystemInfo
 * interface. The assembly attribute registers it with the MAUI dependency service, so callers
 * resolve it at run time. The version and download-folder values come from the application-wide
 * Android context, while the DPI scale is fixed.
 */
using EscapeGameFrameWork2.Util;
using NorleTor;
using NorleTor.Droid.DependencyServices;
using Android.Content;
using Android.Content.PM;

#pragma warning disable CA1416

[assembly: Microsoft.Maui.Controls.Dependency(typeof(AppSystemInfo))]
namespace NorleTor.Droid.DependencyServices
{
    /// <summary>
    /// 実行環境（Android）向けの、アプリの環境情報提供機能です。
    /// </summary>
    public class AppSystemInfo : IGameSystemInfo
    {
        #region メソッド
        /// <summary>
        /// アプリケーションバージョンを取得する。
        /// </summary>
        /// <returns>アプリケーションバージョン文字列</returns>
        public string GetAppVersionString()
        {
            var context = global::Android.App.Application.Context;
            // Flag 0 requests no optional package details, since only VersionName is read from the
            // returned info.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;

        }

        /// <summary>
        /// 外部ストレージのダウンロード先ディレクトリを取得する。
        /// </summary>
        /// <returns>外部ストレージのダウンロード先ディレクトリ</returns>
        public string GetExternalStorageDownloadDirectory()
        {
            // The folder is app-specific external storage under the standard Downloads
            // subdirectory.
            return global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads).Path;
        }

        /// <summary>
        /// DPIスケールを取得する。
        /// </summary>
        public double GetDpiScale()
        {
            // Always returns 1, so any size multiplied by it is left unchanged on Android.
            return 1d;
        }

        #endregion
    }
}
