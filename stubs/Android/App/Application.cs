// Android の android.app.Application と [Application]・[Activity] 属性（Mono.Android）の代わり。
namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.Runtime;

    /// <summary>
    /// アプリのプロセス（Android の Application の代わり）
    /// </summary>
    public class Application : Context
    {
        /// <summary>
        /// 端末がアプリのプロセスを作る（作られたアプリが Application.Context になる）
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Context = this;
        }

        /// <summary>
        /// アプリの Context
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// アプリの開始時に呼ばれる
        /// </summary>
        public virtual void OnCreate()
        {
        }
    }

    /// <summary>
    /// アプリのクラスを示す
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    /// <summary>
    /// アクティビティのクラスと、その表示設定を示す
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }
}
