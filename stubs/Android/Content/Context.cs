// Android の android.content.Context（Mono.Android）の代わり。この端末には Android がないため、
// パッケージ名・バージョン名はアプリの AndroidManifest.xml から読み、外部ストレージは端末の記憶領域の下に作る。
namespace Android.Content
{
    using System.Xml.Linq;
    using Android.Content.PM;
    using Android.Device;

    /// <summary>
    /// アプリやアクティビティの環境（Android の Context の代わり）
    /// </summary>
    public class Context
    {
        private static readonly XNamespace ANDROID = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// アプリのパッケージ名（マニフェストの package 属性）
        /// </summary>
        public virtual string PackageName
        {
            // Loads and parses the manifest file on every read and throws if it is absent, unlike
            // Android, which reads the installed package.
            get { return (string)manifest().Attribute("package"); }
        }

        /// <summary>
        /// この端末にインストールされたパッケージの情報
        /// </summary>
        public virtual PackageManager PackageManager
        {
            get
            {
                XElement root = manifest();
                return new PackageManager((string)root.Attribute("package"), (string)root.Attribute(ANDROID + "versionName"));
            }
        }

        /// <summary>
        /// アプリ専用の外部ストレージのフォルダ（端末の記憶領域の下、アプリデータの隣の external/&lt;種類&gt;、作成して返す）
        /// </summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            // Always creates and returns the folder, where Android can return null when external
            // storage is unavailable.
            string parent = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(DeviceStorage.AppDataDirectory));
            return new Java.IO.File(Directory.CreateDirectory(Path.Combine(parent, "external", type ?? "")).FullName);
        }

        /// <summary>
        /// インテントに応じた画面を開く。この端末にはストアアプリがなく、開けるのはブラウザ（http/https）だけ。
        /// </summary>
        /// <exception cref="ActivityNotFoundException">インテントを扱えるアプリがない</exception>
        public virtual void StartActivity(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            if (intent.Action != Intent.ActionView || (scheme != "http" && scheme != "https"))
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
            DeviceScreen.OpenUrl(intent.Data.ToString());
        }

        /// <summary>
        /// アプリのマニフェスト（アプリの Application クラスを持つアセンブリの隣の AndroidManifest.xml）を読む
        /// </summary>
        private static XElement manifest()
        {
            string dir = Path.GetDirectoryName(global::Android.App.Application.Context.GetType().Assembly.Location);
            return XDocument.Load(Path.Combine(dir, "AndroidManifest.xml")).Root;
        }
    }
}
