/*
 * Joins lines with a single LF; an empty array gives an empty string.
 */
namespace EscapeGameFrameWork2.Util
{
    /// <summary>
    /// 文字列ユーティリティ
    /// </summary>
    public static class GameString
    {
        /// <summary>
        /// 各行を改行でつないで1つのメッセージにする。
        /// </summary>
        public static string ConvertToMultiLine(string[] lines)
        {
            return string.Join("\n", lines);
        }
    }
}
