// Android の画面（ダイアログ・ブラウザで開いたページ・ディスプレイ）の代わり。
// アプリが出したダイアログはここに開いたまま残り、端末（コンソールやテスト）が Answer でボタンを押すまで待つ。
namespace Android.Device
{
    /// <summary>
    /// この端末の画面
    /// </summary>
    public static class DeviceScreen
    {
        private static readonly object gate = new object();
        private static readonly List<DeviceDialog> dialogs = new List<DeviceDialog>();
        private static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// 開いているダイアログ（古い順、最後が最前面）
        /// </summary>
        public static IReadOnlyList<DeviceDialog> Dialogs
        {
            get { lock (gate) { return dialogs.ToArray(); } }
        }

        /// <summary>
        /// 最前面のダイアログ（なければ null）
        /// </summary>
        public static DeviceDialog CurrentDialog
        {
            get { lock (gate) { return dialogs.LastOrDefault(); } }
        }

        /// <summary>
        /// ブラウザで開いたアドレス（古い順）
        /// </summary>
        public static IReadOnlyList<string> OpenedUrls
        {
            get { lock (gate) { return openedUrls.ToArray(); } }
        }

        /// <summary>
        /// ディスプレイの情報（横向きのスマートフォン 2340×1080 px、密度 2.75）
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(2340, 1080, 2.75, DisplayOrientation.Landscape, DisplayRotation.Rotation90, 60);

        /// <summary>
        /// ダイアログを開く（null のボタンは出さない）
        /// </summary>
        public static DeviceDialog OpenDialog(string title, string message, IEnumerable<string> buttons)
        {
            var dialog = new DeviceDialog(title, message, buttons.Where(b => b != null).ToArray());
            lock (gate) { dialogs.Add(dialog); }
            return dialog;
        }

        /// <summary>
        /// 最前面のダイアログのボタンを押す
        /// </summary>
        /// <exception cref="InvalidOperationException">ダイアログが開いていない</exception>
        public static void Answer(string buttonText)
        {
            DeviceDialog dialog = CurrentDialog ?? throw new InvalidOperationException("No dialog is open.");
            dialog.Answer(buttonText);
        }

        /// <summary>
        /// ブラウザでページを開く
        /// </summary>
        public static void OpenUrl(string url)
        {
            // This only records the address and nothing is opened, unlike Android, which starts a
            // browser activity for it.
            lock (gate) { openedUrls.Add(url); }
        }

        /// <summary>
        /// 画面を消す（端末の電源を切る時：開いているダイアログはボタンを押さずに消し、開いたアドレスの記録も消す）
        /// </summary>
        public static void Clear()
        {
            lock (gate) { dialogs.Clear(); openedUrls.Clear(); }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        internal static void Close(DeviceDialog dialog)
        {
            lock (gate) { dialogs.Remove(dialog); }
        }
    }

    /// <summary>
    /// 画面に開いたダイアログ
    /// </summary>
    public sealed class DeviceDialog
    {
        private readonly TaskCompletionSource<string> result = new TaskCompletionSource<string>();

        internal DeviceDialog(string title, string message, IReadOnlyList<string> buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
        }

        /// <summary>タイトル</summary>
        public string Title { get; }

        /// <summary>本文</summary>
        public string Message { get; }

        /// <summary>ボタン（画面に並ぶ順）</summary>
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>押されたボタンの文字列（押されると完了する）</summary>
        public Task<string> Result
        {
            get { return result.Task; }
        }

        /// <summary>
        /// ボタンを押してダイアログを閉じる
        /// </summary>
        /// <exception cref="ArgumentException">そのボタンはこのダイアログにない</exception>
        public void Answer(string buttonText)
        {
            if (!Buttons.Contains(buttonText)) { throw new ArgumentException("The dialog has no button \"" + buttonText + "\".", nameof(buttonText)); }
            DeviceScreen.Close(this);
            result.TrySetResult(buttonText);
        }

        public override string ToString()
        {
            return "[" + Title + "] " + Message + " (" + string.Join(" / ", Buttons) + ")";
        }
    }
}
