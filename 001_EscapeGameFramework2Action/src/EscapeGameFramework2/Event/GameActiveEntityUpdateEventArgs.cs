/*
 * Event data naming the entity whose active state was updated, with IsLocation telling a location
 * from an item.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アクティブエンティティ更新イベント引数
    /// </summary>
    public class GameActiveEntityUpdateEventArgs : GameNameEventArgs
    {
        /// <summary>
        /// ロケーションかどうか
        /// </summary>
        public bool IsLocation { get; private set; }
        public GameActiveEntityUpdateEventArgs(string name, bool isLocation) : base(name)
        {
            this.IsLocation = isLocation;
        }
    }
}
