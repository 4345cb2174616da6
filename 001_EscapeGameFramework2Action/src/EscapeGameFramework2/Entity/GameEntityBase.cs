/*
 * Holds the state and behaviour shared by locations and items: a base status, named layer
 * statuses, and actions built from the scenario. A movement, click or timer request runs the first
 * action of the matching type whose CanExecute succeeds. The Is…Movable properties ask the same
 * question without running anything. Reset and the storage methods copy status values to and from
 * save data, and subclasses wrap these with their own fields.
 */
using EscapeGameFrameWork2.Action;
using EscapeGameFrameWork2.Event;
using EscapeGameFrameWork2.Scenario.Entity;
using EscapeGameFrameWork2.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EscapeGameFrameWork2.Entity
{
    /// <summary>
    /// エンティティ（ロケーション・アイテム）の基本クラス
    /// </summary>
    public abstract class GameEntityBase
    {
        /// <summary>
        /// エンティティ名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 下移動ボタンの表示位置
        /// </summary>
        public string DownDisplayAlignment { get; private set; }
        /// <summary>
        /// ベースステータス
        /// </summary>
        public GameStatus BaseStatus { get; private set; }
        /// <summary>
        /// レイヤーステータス（キーはステータス名）
        /// </summary>
        public Dictionary<string, GameStatus> LayerStatusList { get; private set; }
        /// <summary>
        /// ベースステータスの現在の画像リソース名
        /// </summary>
        public string CurrentBaseStatusImageResourceName { get => BaseStatus.GetCurrentValue(0); }
        /// <summary>
        /// 表示中のレイヤーステータスの現在の画像リソース名
        /// </summary>
        public string[] CurrentLayerStatusImageResourceNameArray { get => LayerStatusList.Values.Where(s => s.IsVisible).Select(s => s.GetCurrentValue(0)).ToArray(); }
        /// <summary>
        /// Each is true when at least one action of that move type can run now. CanExecute receives
        /// EventArgs.Empty for this check.
        /// </summary>
        public bool IsUpMovable { get => canExecute<GameUpMoveAction>(); }
        public bool IsDownMovable { get => canExecute<GameDownMoveAction>(); }
        public bool IsLeftMovable { get => canExecute<GameLeftMoveAction>(); }
        public bool IsRightMovable { get => canExecute<GameRightMoveAction>(); }
        protected GameManager Mgr { get; private set; }
        /// <summary>
        /// Kept in param.ActionList order, and that order decides which action runs in execute.
        /// </summary>
        private List<GameActionBase> actionList;

        protected GameEntityBase(GameEntityParam param, GameManager mgr)
        {
            this.Name = param.Name;
            this.DownDisplayAlignment = param.DownDisplayAlignment;
            this.Mgr = mgr;
            this.BaseStatus = new GameStatus(param.BaseStatus);
            // Layer statuses are keyed by name so that conditions and save data can find them.
            // ToDictionary throws ArgumentException if two layer statuses share a name.
            this.LayerStatusList = param.LayerStatusList.ToDictionary(p => p.Name, p => new GameStatus(p));
            // Each action param becomes an action through GameActionFactory, once, at
            // construction.
            this.actionList = param.ActionList.Select(p => GameActionFactory.Create(p, mgr)).ToList();
        }

        private bool canExecute<T>() where T : GameActionBase
        {
            return this.actionList.OfType<T>().Any(a => a.CanExecute(EventArgs.Empty));
        }

        /// <summary>
        /// 指定種別のアクションのうち、最初に成立したものを実行する。
        /// </summary>
        private void execute<T>(EventArgs e) where T : GameActionBase
        {
            // Only the first action of type T whose CanExecute accepts e runs, even if later ones
            // would also qualify. If none qualifies, nothing happens.
            this.actionList.OfType<T>().FirstOrDefault(a => a.CanExecute(e))?.Execute(e);
        }

        internal void OnUpMoveRequired() { execute<GameUpMoveAction>(EventArgs.Empty); }
        internal void OnDownMoveRequired() { execute<GameDownMoveAction>(EventArgs.Empty); }
        internal void OnLeftMoveRequired() { execute<GameLeftMoveAction>(EventArgs.Empty); }
        internal void OnRightMoveRequired() { execute<GameRightMoveAction>(EventArgs.Empty); }

        internal void OnImagePointAndClick(object sender, GamePointAndClickEventArgs e)
        {
            // The click arguments go to both CanExecute and Execute, so each action can test the
            // clicked position itself.
            execute<GamePolyPointAndClickAction>(e);
        }

        internal void OnTimerCompleted(object sender, GameTimerEventArgs e)
        {
            // Timer completion arguments are passed on the same way, so actions can check which
            // timer finished.
            execute<GameTimerCompleteAction>(e);
        }

        /// <summary>
        /// ピックアップ終了時の処理
        /// </summary>
        internal virtual void OnItemPickupEndRequired()
        {
        }

        /// <summary>
        /// 全ステータスを初期状態に戻す。
        /// </summary>
        internal virtual void Reset()
        {
            // GameStatus.Reset also restores each status's visibility, not only its slot values.
            this.BaseStatus.Reset();
            foreach (GameStatus status in this.LayerStatusList.Values)
            {
                status.Reset();
            }
        }

        protected void GetStorageData(GameEntityData data)
        {
            data.Name = this.Name;
            data.BaseStatus = this.BaseStatus.GetStorageData();
            // Layer statuses are saved as a list, and each entry carries its own name so
            // SetStorageData can match it.
            data.LayerStatusList = this.LayerStatusList.Values.Select(s => s.GetStorageData()).ToList();
        }

        protected void SetStorageData(GameEntityData data)
        {
            this.BaseStatus.SetStorageData(data.BaseStatus);
            // Saved entries with no matching layer name are skipped. Layers absent from the data
            // keep their current values. So save data whose layers differ from the scenario still
            // loads without error.
            foreach (GameStatusData statusData in data.LayerStatusList)
            {
                if (this.LayerStatusList.TryGetValue(statusData.Name, out GameStatus status))
                {
                    status.SetStorageData(statusData);
                }
            }
        }
    }
}
