// MAUI の Android 層の Microsoft.Maui.MauiAppCompatActivity（MAUI のウィンドウを表示する Android のアクティビティ）の代わり。
// アクティビティのライフサイクルを、Android と同じ対応でウィンドウのライフサイクルとして伝える。
namespace Microsoft.Maui
{
    using Android.Device;
    using Android.OS;

    /// <summary>
    /// MAUI アプリのウィンドウを表示するアクティビティ
    /// </summary>
    public class MauiAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// 表示しているウィンドウ
        /// </summary>
        public Microsoft.Maui.Controls.Window Window { get; private set; }

        /// <summary>
        /// アプリのウィンドウを作って表示する（ウィンドウの Created）
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MauiApplication app = MauiApplication.Current;
            IMauiContext context = DeviceHandler.CreateContext(app.Services);
            // The window gets a context backed by this device's handlers, and no Android content
            // view is set, unlike MAUI, which attaches the window's native view to the activity.
            Window = (Microsoft.Maui.Controls.Window)app.Application.CreateWindow(new ActivationState(context));
            DeviceHandler.Show(Window, context);
            ((IWindow)Window).Created();
        }

        /// <summary>ウィンドウの Activated</summary>
        protected override void OnResume()
        {
            base.OnResume();
            ((IWindow)Window).Activated();
        }

        /// <summary>ウィンドウの Deactivated</summary>
        protected override void OnPause()
        {
            base.OnPause();
            ((IWindow)Window).Deactivated();
        }

        /// <summary>ウィンドウの Stopped</summary>
        protected override void OnStop()
        {
            base.OnStop();
            ((IWindow)Window).Stopped();
        }

        /// <summary>ウィンドウの Resumed</summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            ((IWindow)Window).Resumed();
        }

        /// <summary>
        /// 戻るボタンをウィンドウ（表示中のページ）に渡し、扱われなければアクティビティの既定の動作をする（UI スレッドで）
        /// </summary>
        public override void OnBackPressed()
        {
            if (!UiThread.Invoke(() => ((IWindow)Window).BackButtonClicked())) { base.OnBackPressed(); }
        }
    }
}
