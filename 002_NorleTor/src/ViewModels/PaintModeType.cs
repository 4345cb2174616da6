using Microsoft.Extensions.Logging;

namespace NorleTor.ViewModels
{
    /// <summary>
    /// メモ帳のモードの列挙型
    /// </summary>
    public enum PaintModeType
    {
        /// <summary>
        /// No explicit values are given, so the numbers 0, 1 and 2 follow declaration order.
        /// Reordering changes any stored or bound numbers.
        /// </summary>
        WriteBlack, //黒色で文字を書く
        WriteRed,   //赤色で文書を書く
        Erase,      //黒と赤の文字を消す
    }
}
