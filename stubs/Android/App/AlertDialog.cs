// Android の android.app.AlertDialog（Mono.Android）の代わり。ダイアログはこの端末の画面（DeviceScreen）に出る。
namespace Android.App
{
    using Android.Content;
    using Android.Device;

    /// <summary>
    /// ボタン付きのダイアログ
    /// </summary>
    public class AlertDialog
    {
        private string title;
        private string message;
        private string positiveText;
        private string negativeText;
        private EventHandler<DialogClickEventArgs> positiveHandler;
        private EventHandler<DialogClickEventArgs> negativeHandler;

        /// <summary>
        /// 画面に出し、ユーザーが押したボタンの処理を UI スレッドで実行する
        /// </summary>
        public async void Show()
        {
            string answer = await DeviceScreen.OpenDialog(title, message, new[] { negativeText, positiveText }).Result;
            if (answer == positiveText) { positiveHandler?.Invoke(this, new DialogClickEventArgs(-1)); }
            else { negativeHandler?.Invoke(this, new DialogClickEventArgs(-2)); }
        }

        /// <summary>
        /// ダイアログを組み立てる
        /// </summary>
        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            /// <summary>
            /// Ignores the context, unlike Android, which uses it to create and theme the dialog.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positiveText = text;
                dialog.positiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.negativeText = text;
                dialog.negativeHandler = handler;
                return this;
            }

            public AlertDialog Create()
            {
                // Returns the same dialog on every call, unlike Android, which builds a new one
                // each time.
                return dialog;
            }
        }
    }
}
