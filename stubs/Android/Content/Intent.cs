// Android の android.content.Intent・ActivityFlags・ActivityNotFoundException・DialogClickEventArgs（Mono.Android）の代わり。
namespace Android.Content
{
    /// <summary>
    /// 画面を開く要求（Android の Intent の代わり）
    /// </summary>
    public class Intent
    {
        /// <summary>データを表示する動作</summary>
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>動作</summary>
        public string Action { get; }

        /// <summary>対象のアドレス</summary>
        public Android.Net.Uri Data { get; }

        /// <summary>起動フラグ</summary>
        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// 起動フラグを加える
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public override string ToString()
        {
            return "Intent { act=" + Action + " dat=" + Data + " flg=0x" + ((int)Flags).ToString("x") + " }";
        }
    }

    /// <summary>
    /// アクティビティの起動フラグ
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>
        /// This stub defines only NewTask; Android's ActivityFlags has many more, with NewTask at
        /// this same value.
        /// </summary>
        NewTask = 0x10000000,
    }

    /// <summary>
    /// インテントを扱えるアプリがない
    /// </summary>
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// ダイアログのボタンが押された時の引数
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>押されたボタン（-1：肯定、-2：否定）</summary>
        public int Which { get; }
    }
}
