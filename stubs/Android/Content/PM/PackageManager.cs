// Android の android.content.pm（PackageManager・PackageInfo・ConfigChanges・ScreenOrientation、Mono.Android）の代わり。
namespace Android.Content.PM
{
    /// <summary>
    /// この端末にインストールされたパッケージの情報（この端末に入っているのはこのアプリだけ）
    /// </summary>
    public class PackageManager
    {
        private readonly PackageInfo info;

        public PackageManager(string packageName, string versionName)
        {
            info = new PackageInfo { PackageName = packageName, VersionName = versionName };
        }

        /// <summary>
        /// パッケージの情報を得る
        /// </summary>
        /// <exception cref="NameNotFoundException">そのパッケージはインストールされていない</exception>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Flags are ignored here and one fixed PackageInfo is returned, unlike Android, which
            // uses them to choose which extra fields to fill.
            if (packageName != info.PackageName) { throw new NameNotFoundException(packageName); }
            return info;
        }

        /// <summary>
        /// パッケージが見つからない
        /// </summary>
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    /// <summary>
    /// パッケージの情報
    /// </summary>
    public class PackageInfo
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }
    }

    /// <summary>
    /// アクティビティが自分で扱う構成の変更
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }

    /// <summary>
    /// 画面の向き
    /// </summary>
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }
}
