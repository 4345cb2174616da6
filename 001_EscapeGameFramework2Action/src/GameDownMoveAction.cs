/*
 * The down-move action has no logic of its own: it keeps the base checkEvent, so it accepts every
 * event and depends only on its conditions.
 */
namespace EscapeGameFrameWork2.Action
{
    using EscapeGameFrameWork2.Action.Condition;
    using EscapeGameFrameWork2.Action.Executor;
    using System.Collections.Generic;

    /// <summary>
    /// 移動：下移動
    /// </summary>
    internal class GameDownMoveAction : GameActionBase
    {
        internal GameDownMoveAction(List<IGameCondition> conditionList, List<IGameExecutor> executorList) :
            base(conditionList, executorList)
        {
        }
    }
}
