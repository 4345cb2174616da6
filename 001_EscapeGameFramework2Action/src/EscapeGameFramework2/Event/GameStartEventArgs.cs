/*
 * Game start event data carrying the name of the new start location, set once when constructed.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// ゲーム開始イベント引数
    /// </summary>
    public class GameStartEventArgs : EventArgs
    {
        /// <summary>
        /// 新しい開始ロケーション名
        /// </summary>
        public string NewStartLocationName { get; private set; }
        public GameStartEventArgs(string newStartLocationName)
        {
            this.NewStartLocationName = newStartLocationName;
        }
    }
}
