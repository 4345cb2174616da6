using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテムピックアップイベント引数
    /// </summary>
    public class GameItemPickupEventArgs : EventArgs
    {
        /// <summary>
        /// アイテム名（ピックアップ終了は null）
        /// </summary>
        public string Name { get; private set; }
        public GameItemPickupEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
