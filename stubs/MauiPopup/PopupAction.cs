// Stands in for MauiPopup's PopupAction: shows a BasePopupPage modally on the current window and
// completes with the value given to ClosePopup.
using MauiPopup.Views;

namespace MauiPopup
{
    /// <summary>
    /// ポップアップの表示と終了
    /// </summary>
    public static class PopupAction
    {
        /// <summary>
        /// 開いているポップアップ (開いた順)
        /// </summary>
        private static readonly List<OpenPopup> openPopups = new List<OpenPopup>();

        /// <summary>
        /// ポップアップを表示し、閉じられるまで待つ
        /// </summary>
        /// <typeparam name="T">結果の型</typeparam>
        /// <param name="page">ポップアップ</param>
        /// <returns>ClosePopup に渡された値</returns>
        public static async Task<T> DisplayPopup<T>(BasePopupPage page)
        {
            // 現在のウィンドウ (まだ無ければメインページ) の上にモーダルで積む
            Application app = Application.Current;
            Page host = app?.Windows.FirstOrDefault()?.Page ?? app?.MainPage;
            var popup = new OpenPopup(page, host?.Navigation);
            lock (openPopups)
            {
                openPopups.Add(popup);
            }

            if (popup.Navigation != null)
            {
                await popup.Navigation.PushModalAsync(page);
            }

            object result = await popup.Result.Task;
            return result is T value ? value : default;
        }

        /// <summary>
        /// 最前面のポップアップを閉じ、その DisplayPopup を value で完了させる
        /// </summary>
        /// <param name="value">結果</param>
        public static async Task ClosePopup(object value)
        {
            OpenPopup popup;
            lock (openPopups)
            {
                if (openPopups.Count == 0)
                {
                    return;
                }
                popup = openPopups[openPopups.Count - 1];
                openPopups.RemoveAt(openPopups.Count - 1);
            }

            if (popup.Navigation != null && popup.Navigation.ModalStack.LastOrDefault() == popup.Page)
            {
                await popup.Navigation.PopModalAsync();
            }
            popup.Result.TrySetResult(value);
        }

        /// <summary>
        /// 開いているポップアップ
        /// </summary>
        /// <param name="Page">ページ</param>
        /// <param name="Navigation">積んだ先 (無ければ null)</param>
        private sealed record OpenPopup(BasePopupPage Page, INavigation Navigation)
        {
            /// <summary>
            /// 結果
            /// </summary>
            public TaskCompletionSource<object> Result { get; } = new TaskCompletionSource<object>();
        }
    }
}
