// Android 上の MAUI Essentials のうちアプリが使う端末情報（DeviceInfo・DeviceDisplay・MainThread）の代わり。
// plain net10.0 の MAUI はこれらに公開の設定口を持たないため、プラットフォームと同じ内部の
// DeviceInfo.SetCurrent・DeviceDisplay.SetCurrent・MainThread.SetCustomImplementation を使って登録する。
namespace Android.Device
{
    using System.Reflection;

    /// <summary>
    /// この端末の Essentials サービス
    /// </summary>
    public static class DeviceEssentials
    {
        /// <summary>
        /// DeviceInfo・DeviceDisplay・MainThread をこの端末（Android、DeviceScreen、UiThread）のものにする
        /// </summary>
        public static void Install()
        {
            const BindingFlags STATIC = BindingFlags.Static | BindingFlags.NonPublic;
            typeof(DeviceInfo).GetMethod("SetCurrent", STATIC).Invoke(null, new object[] { new AndroidDeviceInfo() });
            typeof(DeviceDisplay).GetMethod("SetCurrent", STATIC).Invoke(null, new object[] { new AndroidDeviceDisplay() });
            typeof(MainThread).GetMethod("SetCustomImplementation", STATIC).Invoke(null, new object[]
            {
                new Func<bool>(() => UiThread.IsCurrent),
                new Action<Action>(action => UiThread.Dispatcher.Dispatch(action)),
            });
        }

        /// <summary>
        /// この端末の情報（Android のスマートフォン）
        /// </summary>
        private sealed class AndroidDeviceInfo : IDeviceInfo
        {
            public string Model => "Stand-in Phone";

            public string Manufacturer => "Stand-in";

            public string Name => System.Environment.MachineName;

            public string VersionString => "14";

            public Version Version => new Version(14, 0);

            public DevicePlatform Platform => DevicePlatform.Android;

            public DeviceIdiom Idiom => DeviceIdiom.Phone;

            public DeviceType DeviceType => DeviceType.Virtual;
        }

        /// <summary>
        /// この端末のディスプレイ（DeviceScreen.MainDisplayInfo）
        /// </summary>
        private sealed class AndroidDeviceDisplay : IDeviceDisplay
        {
            public bool KeepScreenOn { get; set; }

            public DisplayInfo MainDisplayInfo => DeviceScreen.MainDisplayInfo;

            public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
            {
                add { DeviceScreen.MainDisplayInfoChanged += value; }
                remove { DeviceScreen.MainDisplayInfoChanged -= value; }
            }
        }
    }
}
