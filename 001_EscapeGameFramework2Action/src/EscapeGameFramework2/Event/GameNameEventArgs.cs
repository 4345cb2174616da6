/*
 * Base for event data carrying one name, set once in the constructor and read-only to handlers.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// 名前（エンティティ名・タイマー名）を持つイベント引数の基本クラス
    /// </summary>
    public abstract class GameNameEventArgs : EventArgs
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; private set; }
        protected GameNameEventArgs(string name)
        {
            this.Name = name;
        }
    }
}
