/*
 * Provides a debug-logging extension method usable on any value; the Conditional attribute removes
 * its calls from builds without the DEBUG symbol.
 */
using System.Text.Json;
using System.Diagnostics;

namespace NorleTor.Helper
{
    /// <summary>
    /// デバッグログ拡張モジュールクラスです。
    /// </summary>
    static class DebugLogExtension
    {
        /// <summary>
        /// オブジェクトをデバッグ出力ログにログ出力する。
        /// </summary>
        /// <typeparam name="T">オブジェクト</typeparam>
        /// <param name="obj">オブジェクト</param>
        /// <param name="name">オブジェクト名</param>
        [Conditional("DEBUG")]
        public static void DebugLog<T>(this T obj, string? name = null)
        {
            try
            {
                if (name == null)
                {
                    // Without an explicit name, the static type argument's name is used, for
                    // example String for a string argument.
                    name = typeof(T).Name;
                }
                JsonSerializer.Serialize(obj);
            }
            catch
            {
                // Any error is swallowed, so the caller is never interrupted by logging.
                ;
            }
        }
    }
}
