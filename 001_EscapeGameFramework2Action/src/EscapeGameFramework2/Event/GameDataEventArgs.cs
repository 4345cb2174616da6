/*
 * Carries the result of a save or load to handlers as one of three OpeResult values: SUCCESS,
 * FAILED or NotExist.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// セーブ・ロードイベント引数
    /// </summary>
    public class GameDataEventArgs : EventArgs
    {
        /// <summary>
        /// 操作結果
        /// </summary>
        public enum OpeResult
        {
            SUCCESS,
            FAILED,
            NotExist
        }
        /// <summary>
        /// 操作結果
        /// </summary>
        public OpeResult Result { get; private set; }
        public GameDataEventArgs(OpeResult result)
        {
            this.Result = result;
        }
    }
}
