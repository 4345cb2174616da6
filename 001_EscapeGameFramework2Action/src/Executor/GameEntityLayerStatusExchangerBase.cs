/*
 * Passes both sides' entity name, layer status name and index unchanged to the exchanger base;
 * subclasses supply only GetStatus and the notification after the exchange.
 */
namespace EscapeGameFrameWork2.Action.Executor
{

    /// <summary>
    /// エンティティ・レイヤーステータス交換実行アクション基本クラス
    /// </summary>
    internal abstract class GameEntityLayerStatusExchangerBase : GameStatusValueExchangerBase
    {
        public GameEntityLayerStatusExchangerBase(string entityName1, string statusName1, int index1,
            string entityName2, string statusName2, int index2, GameManager mgr)
            : base(entityName1, statusName1, index1, entityName2, statusName2, index2, mgr)
        { }
    }
}
