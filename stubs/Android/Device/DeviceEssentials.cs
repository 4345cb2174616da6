// Android 上の MAUI Essentials のうちアプリが使う端末情報（DeviceInfo・DeviceDisplay・MainThread）と、
// MAUI の Android 層が DependencyService に入れる名前付きフォントサイズ（Device.GetNamedSize）の代わり。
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
            DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, AndroidFontNamedSizes>();
        }

        /// <summary>
        /// この端末の名前付きフォントサイズ（Android のマテリアルデザインの文字の大きさ、単位 sp）
        /// </summary>
        private sealed class AndroidFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
        {
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }
        }

        /// <summary>
        /// この端末の情報（Android のスマートフォン）
        /// </summary>
        private sealed class AndroidDeviceInfo : IDeviceInfo
        {
            /// <summary>
            /// Model, manufacturer and version are fixed values here, unlike MAUI on Android, which
            /// reads them from the device's Build information.
            /// </summary>
            public string Model => "Stand-in Phone";

            public string Manufacturer => "Stand-in";

            public string Name => System.Environment.MachineName;

            public string VersionString => "14";

            public Version Version => new Version(14, 0);

            public DevicePlatform Platform => DevicePlatform.Android;

            public DeviceIdiom Idiom => DeviceIdiom.Phone;

            /// <summary>
            /// Always Virtual here, whereas MAUI on Android reports Physical unless it detects an
            /// emulator.
            /// </summary>
            public DeviceType DeviceType => DeviceType.Virtual;
        }

        /// <summary>
        /// この端末のディスプレイ（DeviceScreen.MainDisplayInfo）
        /// </summary>
        private sealed class AndroidDeviceDisplay : IDeviceDisplay
        {
            /// <summary>
            /// Setting this only stores the value here, whereas MAUI on Android sets the
            /// keep-screen-on flag on the activity's window.
            /// </summary>
            public bool KeepScreenOn { get; set; }

            public DisplayInfo MainDisplayInfo => DeviceScreen.MainDisplayInfo;

            /// <summary>この端末のディスプレイは変わらないので、起きない</summary>
            public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
            {
                add { }
                remove { }
            }
        }
    }
}
