// Android 上の MAUI Essentials のファイルシステム（FileSystem.Current：アプリデータ・キャッシュ・パッケージ内アセット）の代わり。
namespace Android.Device
{
    using System.Reflection;

    /// <summary>
    /// この端末の記憶領域（アプリデータのフォルダとパッケージ内ファイルのフォルダ）
    /// </summary>
    public static class DeviceStorage
    {
        private static string appDataDirectory;
        private static string appPackageDirectory;

        /// <summary>
        /// アプリデータのフォルダ（既定はホーム下の ~/.norletor-device/files、設定・初回使用時に作成）
        /// キャッシュのフォルダはその隣（同じ親の下の cache）になる。
        /// </summary>
        public static string AppDataDirectory
        {
            get
            {
                if (appDataDirectory == null)
                {
                    // Defaults to a folder under the user's home here, while MAUI on Android uses
                    // the app's private files directory from the Android context.
                    AppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".norletor-device", "files");
                }
                return appDataDirectory;
            }
            set
            {
                Directory.CreateDirectory(value);
                appDataDirectory = value;
            }
        }

        /// <summary>
        /// アプリのパッケージ内ファイル（MauiAsset）を置くフォルダ（既定は AppContext.BaseDirectory）
        /// </summary>
        public static string AppPackageDirectory
        {
            get { return appPackageDirectory ?? AppContext.BaseDirectory; }
            set { appPackageDirectory = value; }
        }

        /// <summary>
        /// この端末のファイルシステムを FileSystem.Current として登録する
        /// （plain net10.0 の MAUI には公開の設定口がないため、プラットフォームと同じ内部の SetCurrent を使う）
        /// </summary>
        public static void Install()
        {
            MethodInfo setCurrent = typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic);
            setCurrent.Invoke(null, new object[] { new DeviceFileSystem() });
        }

        /// <summary>
        /// DeviceStorage の現在の設定を読むファイルシステム
        /// </summary>
        private sealed class DeviceFileSystem : IFileSystem
        {
            public string AppDataDirectory
            {
                get { return DeviceStorage.AppDataDirectory; }
            }

            public string CacheDirectory
            {
                get
                {
                    string parent = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(DeviceStorage.AppDataDirectory));
                    return Directory.CreateDirectory(Path.Combine(parent, "cache")).FullName;
                }
            }

            public Task<Stream> OpenAppPackageFileAsync(string filename)
            {
                string path = packagePath(filename);
                if (!File.Exists(path)) { return Task.FromException<Stream>(new FileNotFoundException("App package file not found.", filename)); }
                return Task.FromResult<Stream>(File.OpenRead(path));
            }

            public Task<bool> AppPackageFileExistsAsync(string filename)
            {
                return Task.FromResult(File.Exists(packagePath(filename)));
            }

            /// <summary>
            /// パッケージ内ファイル名（区切りは / または \）をこの端末のパスにする
            /// </summary>
            private static string packagePath(string filename)
            {
                // Package files are read from a plain folder here, whereas MAUI on Android opens
                // them from the APK's assets.
                return Path.Combine(DeviceStorage.AppPackageDirectory, filename.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
            }
        }
    }
}
