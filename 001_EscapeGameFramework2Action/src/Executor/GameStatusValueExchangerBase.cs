/*
 * Swaps one indexed value between two statuses, each picked by an entity name and a status name
 * that subclasses resolve through GetStatus. The constructor only stores the two name and index
 * sets and the manager. DoExecute resolves both statuses, keeps the first value aside, then writes
 * each value into the other slot.
 */
using EscapeGameFrameWork2.Action.Executor;
using EscapeGameFrameWork2.Entity;
using System;

namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// 指定した2つのエンティティのステータスの値を入れ替えるゲーム実行クラスの元ネタ。
    /// </summary>
    abstract class GameStatusValueExchangerBase : IGameExecutor
    {
        /// <summary>
        /// エンティティ名1
        /// </summary>
        protected string EntityName1 { get; private set; }
        /// <summary>
        /// エンティティ名2
        /// </summary>
        protected string EntityName2 { get; private set; }
        /// <summary>
        /// ステータス名1
        /// </summary>
        protected string StatusName1 { get; private set; }
        /// <summary>
        /// ステータス名2
        /// </summary>
        protected string StatusName2 { get; private set; }
        /// <summary>
        /// インデックス1
        /// </summary>
        private int index1;
        /// <summary>
        /// インデックス2
        /// </summary>
        private int index2;

        /// <summary>
        /// ゲームマネージャクラス
        /// </summary>
        protected GameManager Mgr { get; private set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityName1">エンティティ名1</param>
        /// <param name="statusName1">ステータス名1</param>
        /// <param name="index1">インデックス1</param>
        /// <param name="entityName2">エンティティ名2</param>
        /// <param name="statusName2">ステータス名2</param>
        /// <param name="index2">インデックス2</param>
        /// <param name="mgr">ゲームマネージャクラス</param>
        internal GameStatusValueExchangerBase(string entityName1, string statusName1, int index1,
                                              string entityName2, string statusName2, int index2,
                                              GameManager mgr)
        {
            // The names are exposed to subclasses, but the two indexes are private fields used
            // only by DoExecute.
            this.EntityName1 = entityName1;
            this.StatusName1 = statusName1;
            this.index1 = index1;
            this.EntityName2 = entityName2;
            this.StatusName2 = statusName2;
            this.index2 = index2;

            this.Mgr = mgr;
        }


        /// <summary>
        /// 指定した2つのステータスの値を入れ替える
        /// </summary>
        /// <param name="e">イベント実行での引数</param>
        internal override void DoExecute(EventArgs e)
        {
            //各ステータスを取得し
            GameStatus status1 = this.GetStatus(this.EntityName1, this.StatusName1);
            // Both statuses are resolved before anything is written, so a failing lookup leaves
            // both values unchanged.
            GameStatus status2 = this.GetStatus(this.EntityName2, this.StatusName2);

            //ステータス1の値を退避し
            string temp = status1.GetCurrentValue(this.index1);
            //互いの値を上書きする
            status1.SetCurrentValue(status2.GetCurrentValue(this.index2), this.index1);
            // Writing temp here completes the swap; without the saved copy both slots would end up
            // with status2's value. For example, if slot 1 holds "3" and slot 2 holds "7", temp
            // becomes "3", slot 1 gets "7", then slot 2 gets "3". If both sets name the same slot,
            // the value is written back unchanged.
            status2.SetCurrentValue(temp, this.index2);
        }


        /// <summary>
        /// 指定したエンティティの指定したステータスの参照を返す
        /// </summary>
        abstract protected GameStatus GetStatus(string entityName, string statusName);
    }
}
