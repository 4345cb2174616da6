/*
 * Passes parallel entity, status-name and index arrays straight to the changer base; element i of
 * each array together addresses one layer value to change.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// エンティティ・レイヤーステータス変更実行アクション基本クラス
    /// </summary>
    internal abstract class GameEntityLayerStatusChangerBase : GameStatusValueChangerBase
    {
        public GameEntityLayerStatusChangerBase(string[] entityNameList, string[] statusNameList, int[] indexList,
            GameStatusChangeFunction func, string value, GameManager mgr)
            : base(entityNameList, statusNameList, indexList, func, value, mgr)
        { }
    }
}
