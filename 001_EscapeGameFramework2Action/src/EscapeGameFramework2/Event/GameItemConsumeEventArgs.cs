/*
 * Event data for item consumption, naming the item and carrying its remaining consume count.
 */
namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// アイテム消費イベント引数
    /// </summary>
    public class GameItemConsumeEventArgs : GameNameEventArgs
    {
        /// <summary>
        /// 残り消費回数
        /// </summary>
        public int Count { get; private set; }
        public GameItemConsumeEventArgs(string name, int count) : base(name)
        {
            this.Count = count;
        }
    }
}
