// Android の Android.Runtime.JniHandleOwnership（Mono.Android）の代わり。
namespace Android.Runtime
{
    /// <summary>
    /// Java 側の参照の扱い方（この端末に Java 側はない）
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}
