// Android の android.os.Bundle と android.os.Environment（Mono.Android）の代わり。
namespace Android.OS
{
    /// <summary>
    /// 保存された画面の状態（この端末では状態を保存しないため中身はない）
    /// </summary>
    public class Bundle
    {
    }

    /// <summary>
    /// 標準のフォルダの種類
    /// </summary>
    public static class Environment
    {
        /// <summary>ダウンロードのフォルダ</summary>
        public const string DirectoryDownloads = "Download";
    }
}
