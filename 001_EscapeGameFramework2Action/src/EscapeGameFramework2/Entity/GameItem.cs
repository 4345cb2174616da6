/*
 * An item entity that adds a display name, an acquired flag, an acquisition order and a remaining
 * consume count to the shared status handling. The constructor and Reset set these to their
 * unacquired defaults. Ending a pickup resets only the statuses. The storage methods save and
 * restore these fields alongside the base status data.
 */
using EscapeGameFrameWork2.Scenario.Entity;
using EscapeGameFrameWork2.Storage;
using System.Linq;

namespace EscapeGameFrameWork2.Entity
{
    /// <summary>
    /// アイテム
    /// </summary>
    public class GameItem : GameEntityBase
    {
        /// <summary>
        /// 表示名
        /// </summary>
        public string DisplayName { get; private set; }
        /// <summary>
        /// 取得済みかどうか
        /// </summary>
        public bool IsAcquired { get; internal set; }
        /// <summary>
        /// 取得順（未取得は -1）
        /// </summary>
        public int AcquiredIndex { get; internal set; }
        /// <summary>
        /// 残り消費回数
        /// </summary>
        public int ConsumeCount { get; internal set; }
        /// <summary>
        /// ベースステータスの初期値の画像リソース名
        /// </summary>
        public string CurrentBaseStatusDefaultImageResourceName { get => BaseStatus.GetInitialValue(0); }
        /// <summary>
        /// 表示中のレイヤーステータスの初期値の画像リソース名
        /// </summary>
        public string[] CurrentLayerStatusDefaultImageResourceNameArray { get => LayerStatusList.Values.Where(s => s.IsVisible).Select(s => s.GetInitialValue(0)).ToArray(); }
        /// <summary>
        /// Keeps the scenario's consume count so that Reset can restore ConsumeCount.
        /// </summary>
        private int initialConsumeCount;

        internal GameItem(GameItemParam param, GameManager mgr) : base(param, mgr)
        {
            this.DisplayName = param.DisplayName;
            this.initialConsumeCount = param.ConsumeCount;
            // Sets IsAcquired false, AcquiredIndex -1 and ConsumeCount to its initial value before
            // first use.
            Reset();
        }

        internal override void Reset()
        {
            base.Reset();
            this.IsAcquired = false;
            this.AcquiredIndex = -1;
            this.ConsumeCount = this.initialConsumeCount;
        }

        /// <summary>
        /// ピックアップ終了時は、ステータスを初期値に戻す。
        /// </summary>
        internal override void OnItemPickupEndRequired()
        {
            // Calls base.Reset instead of Reset. Statuses return to their initial values, while
            // acquisition, acquisition order and consume count stay as they are.
            base.Reset();
        }

        internal GameItemData GetStorageData()
        {
            // The item fields are set first. GetStorageData then adds the name and statuses into
            // the same object.
            GameItemData data = new GameItemData() { IsAcquired = this.IsAcquired, AcquiredIndex = this.AcquiredIndex, ConsumeCount = this.ConsumeCount };
            GetStorageData(data);
            return data;
        }

        internal void SetStorageData(GameItemData data)
        {
            // Statuses are restored first, then the item fields are copied straight from the data
            // without range checks.
            base.SetStorageData(data);
            this.IsAcquired = data.IsAcquired;
            this.AcquiredIndex = data.AcquiredIndex;
            this.ConsumeCount = data.ConsumeCount;
        }
    }
}
