using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アクティブエンティティ更新イベント引数
    /// </summary>
    public class GameActiveEntityUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// エンティティ名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// ロケーションかどうか
        /// </summary>
        public bool IsLocation { get; private set; }
        public GameActiveEntityUpdateEventArgs(string name, bool isLocation)
        {
            this.Name = name;
            this.IsLocation = isLocation;
        }
    }
}
