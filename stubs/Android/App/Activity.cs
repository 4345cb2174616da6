// Android の android.app.Activity（Mono.Android）の代わり。
// 端末（コンソールやテスト）は Launch・MoveToBackground・ReturnToForeground・OnBackPressed でライフサイクルを進める。
namespace Android.App
{
    using Android.Content;
    using Android.Device;
    using Android.OS;

    /// <summary>
    /// 1 つの画面（Android の Activity の代わり）
    /// </summary>
    public class Activity : Context
    {
        /// <summary>
        /// 端末がアクティビティを起動して前面に出す（onCreate → onResume、UI スレッドで）
        /// </summary>
        public void Launch(Bundle savedInstanceState = null)
        {
            UiThread.Invoke(() => { OnCreate(savedInstanceState); OnResume(); });
        }

        /// <summary>
        /// ホームボタンなどでアクティビティが裏に回る（onPause → onStop、UI スレッドで）
        /// </summary>
        public void MoveToBackground()
        {
            UiThread.Invoke(() => { OnPause(); OnStop(); });
        }

        /// <summary>
        /// 裏に回ったアクティビティが前面に戻る（onRestart → onResume、UI スレッドで）
        /// </summary>
        public void ReturnToForeground()
        {
            UiThread.Invoke(() => { OnRestart(); OnResume(); });
        }

        /// <summary>
        /// 戻るボタンが押された（既定ではタスクの最初の画面として裏に回る）
        /// </summary>
        public virtual void OnBackPressed()
        {
            MoveToBackground();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnRestart()
        {
        }
    }
}
