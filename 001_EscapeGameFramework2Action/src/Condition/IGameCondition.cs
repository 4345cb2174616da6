/*
 * Base type for game conditions: each subclass answers DoCheck with true or false.
 */
namespace EscapeGameFrameWork2.Action.Condition
{
    /// <summary>
    /// ゲーム条件：インターフェース
    /// </summary>
    internal abstract class IGameCondition
    {
        internal abstract bool DoCheck();
    }
}
