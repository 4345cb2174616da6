/*
 * Wraps one entity name for the list-based changer, passing a one-element name array, a single
 * null status name and index 0.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    /// <summary>
    /// エンティティ・ベースステータス変更実行アクション基本クラス
    /// </summary>
    internal abstract class GameEntityBaseStatusChangerBase : GameStatusValueChangerBase
    {
        public GameEntityBaseStatusChangerBase(string entityName,
            GameStatusChangeFunction func, string value, GameManager mgr) :
            base(new string[] { entityName }, new string[1], new int[1], func, value, mgr)
        { }
    }
}
