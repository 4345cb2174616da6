using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// タイマーイベント引数
    /// </summary>
    public class GameTimerEventArgs : EventArgs
    {
        /// <summary>
        /// タイマー名
        /// </summary>
        public string Name { get; private set; }
        public GameTimerEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
