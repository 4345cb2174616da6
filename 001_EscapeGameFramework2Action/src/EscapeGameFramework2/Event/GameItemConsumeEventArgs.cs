using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム消費イベント引数
    /// </summary>
    public class GameItemConsumeEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 残り消費回数
        /// </summary>
        public int Count { get; private set; }
        public GameItemConsumeEventArgs(string name, int count)
        {
            this.Name = name;
            this.Count = count;
        }
    }
}
