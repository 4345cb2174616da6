using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// ロケーションステータス変更イベント引数
    /// </summary>
    public class GameLocationStatusChangeEventArgs : EventArgs
    {
        /// <summary>
        /// ロケーション名
        /// </summary>
        public string Name { get; private set; }
        public GameLocationStatusChangeEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
