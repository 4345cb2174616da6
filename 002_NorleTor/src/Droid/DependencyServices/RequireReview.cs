/*
 * Shows a confirmation dialog asking the user to review the app, and on OK opens this app's store
 * listing. The four text properties supply the dialog's title, message and button labels, and
 * should be assigned before Execute. The dialog is built on the static CurrentActivity, which must
 * hold a live Activity before Execute is called because the null-forgiving operator does not check
 * it. Cancel simply closes the dialog.
 */
using NorleTor.Helpler;
using NorleTor.Resources.Languages;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using System;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(NorleTor.Droid.DependencyServices.RequireReview))]
namespace NorleTor.Droid.DependencyServices
{
    /// <summary>
    /// デバイスストア（Android）からのレビューを促す機能です。
    /// </summary>
    public class RequireReview : IRequireReview
    {
        #region 公開プロパティ
        /// <summary>
        /// ダイアログのタイトル表示文字列を取得または設定する。
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// ダイアログのテキスト表示文字列を取得または設定する。
        /// </summary>
        public string DialogText { get; set; }

        /// <summary>
        /// ダイアログの「OK」ボタン表示文字列を取得または設定する。
        /// </summary>
        public string DialogOkLabel { get; set; }

        /// <summary>
        /// ダイアログの「キャンセル」ボタン表示文字列を取得または設定する。
        /// </summary>
        public string DialogCancelLabel { get; set; }
        #endregion

        /// <summary>
        /// 現在アクティブなActivity。
        /// </summary>
        internal static Activity? CurrentActivity = null;

        #region メソッド
        /// <summary>
        /// レビューを促す処理を実行する。
        /// </summary>
        public void Execute()
        {
            // Execute returns as soon as the dialog is shown; the store launch happens later,
            // inside the OK handler.
            new AlertDialog.Builder(CurrentActivity!)
                .SetTitle(DialogTitle)
                .SetMessage(DialogText)
                .SetPositiveButton(DialogOkLabel, (s, a) =>
                {
                    // The package name becomes the id query of both store addresses, so the
                    // listing opened is always this app's own.
                    string packageName = global::Android.App.Application.Context.PackageName;
                    try
                    {
                        // レビュー促し画面を起動
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + packageName));
                        // NewTask is required because the activity is started from the application
                        // context rather than from an Activity.
                        intent.AddFlags(ActivityFlags.NewTask);
                        global::Android.App.Application.Context.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        // Android Playストア以外のアプリで起動->WEB画面を開いておく
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageName));
                        // Reached when no installed app handles the market scheme; the same
                        // listing is then opened over HTTP, normally in a browser.
                        intent.AddFlags(ActivityFlags.NewTask);
                        global::Android.App.Application.Context.StartActivity(intent);
                    }

                })
                .SetNegativeButton(DialogCancelLabel, (s, a) =>
                {

                })
                .Create()
                .Show();
        }
        #endregion
    }
}
