using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム選択イベント引数
    /// </summary>
    public class GameItemSelectEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名（未選択は null）
        /// </summary>
        public string Name { get; private set; }
        public GameItemSelectEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
