/*
 * Wraps two entity names for the exchanger base, passing a null status name and index 0 for each
 * side.
 */
namespace EscapeGameFrameWork2.Action.Executor
{

    /// <summary>
    /// エンティティ・ベースステータス交換実行アクション基本クラス
    /// </summary>
    internal abstract class GameEntityBaseStatusExchangerBase : GameStatusValueExchangerBase
    {
        public GameEntityBaseStatusExchangerBase(string entityName1, string entityName2, GameManager mgr) :
            base(entityName1, null, 0, entityName2, null, 0, mgr)
        { }
    }
}
