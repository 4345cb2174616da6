using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム取得イベント引数
    /// </summary>
    public class GameItemAcquireEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 取得済みかどうか
        /// </summary>
        public bool IsAcquired { get; private set; }
        public GameItemAcquireEventArgs(string name, bool isAcquired)
        {
            this.Name = name;
            this.IsAcquired = isAcquired;
        }
    }
}
