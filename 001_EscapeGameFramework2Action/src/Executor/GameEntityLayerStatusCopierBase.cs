/*
 * Copies status values pair by pair: the i-th entries of the six parallel arrays name a source
 * entity, status and index, and a destination entity, status and index. DoExecute walks the pairs
 * in array order, reading each source value as a string and writing it into the destination.
 * GetStatus is left to subclasses and decides which status object a given entity name and status
 * name resolve to. The constructor only stores the arrays and the manager, so nothing is checked
 * until execution.
 */
using EscapeGameFrameWork2.Action.Executor;
using EscapeGameFrameWork2.Entity;
using System;

namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// ゲームに登録してある全レイヤのエンティティのステータスの値をコピーするゲーム実行クラスの元ネタ。
    /// ゲーム起動中のエンティティではなく、エンティティファイルに登録してあるステータスの値も書き換えられる
    /// </summary>
    abstract class GameEntityLayerStatusCopierBase : IGameExecutor
    {
        /// <summary>
        /// コピー元のエンティティ名リスト
        /// </summary>
        protected string[] SrcEntityNameList { get; private set; }
        /// <summary>
        /// コピー元のステータス名リスト
        /// </summary>
        protected string[] SrcStatusNameList { get; private set; }
        /// <summary>
        /// コピー元のインデックスリスト
        /// </summary>
        protected int[] SrcIndexList { get; private set; }

        /// <summary>
        /// コピー先のエンティティ名リスト
        /// </summary>
        protected string[] DstEntityNameList { get; private set; }
        /// <summary>
        /// コピー先のステータス名リスト
        /// </summary>
        protected string[] DstStatusNameList { get; private set; }
        /// <summary>
        /// コピー先のインデックスリスト
        /// </summary>
        protected int[] DstIndexList { get; private set; }

        /// <summary>
        /// ゲームマネージャクラス
        /// </summary>
        protected GameManager Mgr { get; private set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="srcEntityNameList">コピー元のエンティティ名リスト</param>
        /// <param name="srcStatusNameList">コピー元のステータス名リスト</param>
        /// <param name="srcIndexList">コピー元のインデックスリスト</param>
        /// <param name="dstEntityNameList">コピー先のエンティティ名リスト</param>
        /// <param name="dstStatusNameList">コピー先のステータス名リスト</param>
        /// <param name="dstIndexList">コピー先のインデックスリスト</param>
        /// <param name="mgr">ゲームマネージャクラス</param>
        internal GameEntityLayerStatusCopierBase(string[] srcEntityNameList, string[] srcStatusNameList, int[] srcIndexList,
                                                 string[] dstEntityNameList, string[] dstStatusNameList, int[] dstIndexList,
                                                 GameManager mgr)
        {
            // The arrays are kept by reference, so later changes to the caller's arrays alter what
            // DoExecute copies.
            this.SrcEntityNameList = srcEntityNameList;
            this.SrcStatusNameList = srcStatusNameList;
            this.SrcIndexList      = srcIndexList;

            this.DstEntityNameList = dstEntityNameList;
            this.DstStatusNameList = dstStatusNameList;
            this.DstIndexList      = dstIndexList;

            this.Mgr = mgr;
        }


        /// <summary>
        /// 登録してある全エンティティのデータをコピーする。ゲーム起動中のデータではなく、ファイルから読み込んだエンティティのデータをコピーするので注意。
        /// </summary>
        /// <param name="e">イベント実行での引数</param>
        internal override void DoExecute(EventArgs e)
        {
            // The source entity list sets the pair count, so every other array must be at least
            // that long; otherwise an IndexOutOfRangeException is thrown midway, and the pairs
            // before it stay written. Because pairs run in order, a later pair sees earlier
            // writes: copying A[0] to B[0] and then B[0] to C[1] leaves C[1] holding A's value.
            // Empty lists copy nothing.
            for(int i = 0; i < this.SrcEntityNameList.Length; i++)
            {
                //コピー元の値を取得し
                string copyValue = this.GetStatus(this.SrcEntityNameList[i], this.SrcStatusNameList[i]).GetCurrentValue(this.SrcIndexList[i]);
                //コピー先の値を上書きする
                this.GetStatus(this.DstEntityNameList[i], this.DstStatusNameList[i]).SetCurrentValue(copyValue, this.DstIndexList[i]);
            }
        }


        /// <summary>
        /// 指定したエンティティの指定したステータスの参照を返す
        /// </summary>
        abstract protected GameStatus GetStatus(string entityName, string statusName);
    }
}
