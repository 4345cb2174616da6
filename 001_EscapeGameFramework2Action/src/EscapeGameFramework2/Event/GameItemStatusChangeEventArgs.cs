using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテムステータス変更イベント引数
    /// </summary>
    public class GameItemStatusChangeEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        public string Name { get; private set; }
        public GameItemStatusChangeEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
