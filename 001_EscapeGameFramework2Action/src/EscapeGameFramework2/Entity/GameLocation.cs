/*
 * A location entity: the shared status and action handling plus a flag marking the start location
 * used on reset. Its save data holds only the name and statuses.
 */
using EscapeGameFrameWork2.Scenario.Entity;
using EscapeGameFrameWork2.Storage;

namespace EscapeGameFrameWork2.Entity
{
    /// <summary>
    /// ロケーション
    /// </summary>
    public class GameLocation : GameEntityBase
    {
        /// <summary>
        /// リセット時の開始ロケーションかどうか
        /// </summary>
        public bool IsStart { get; private set; }

        internal GameLocation(GameLocationParam param, GameManager mgr) : base(param, mgr)
        {
            // IsStart comes from the scenario only and is neither saved nor restored.
            this.IsStart = param.IsStart;
        }

        internal GameLocationData GetStorageData()
        {
            GameLocationData data = new GameLocationData();
            GetStorageData(data);
            return data;
        }

        internal void SetStorageData(GameLocationData data)
        {
            base.SetStorageData(data);
        }
    }
}
