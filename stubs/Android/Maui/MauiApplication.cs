// MAUI の Android 層の Microsoft.Maui.MauiApplication（Android のアプリのプロセスで MAUI アプリを作るクラス）の代わり。
namespace Microsoft.Maui
{
    using Android.Device;
    using Android.Runtime;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// MAUI アプリを持つ Android のアプリ
    /// </summary>
    public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        /// <summary>
        /// 開始したアプリ
        /// </summary>
        public static MauiApplication Current { get; private set; }

        /// <summary>
        /// アプリのサービス
        /// </summary>
        public IServiceProvider Services { get; private set; }

        /// <summary>
        /// アプリ（Microsoft.Maui.Controls.Application）
        /// </summary>
        public IApplication Application { get; private set; }

        /// <summary>
        /// MAUI アプリを作る
        /// </summary>
        protected abstract MauiApp CreateMauiApp();

        /// <summary>
        /// 端末のサービス（UI スレッド・記憶領域・Essentials）を用意し、UI スレッドで MAUI アプリとアプリを作る
        /// </summary>
        public override void OnCreate()
        {
            UiThread.Invoke(() =>
            {
                DeviceStorage.Install();
                DeviceEssentials.Install();
                Current = this;
                IPlatformApplication.Current = this;
                Services = CreateMauiApp().Services;
                Application = Services.GetRequiredService<IApplication>();
                base.OnCreate();
            });
        }
    }
}
