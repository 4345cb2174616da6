/*
 * Turns one scenario action definition into a runtime action. It builds the item and location
 * conditions, builds the executors through GameExecutorFactory, splits Parameter on '|', and
 * chooses the action class by the exact Class string.
 */
namespace EscapeGameFrameWork2.Action
{
    using EscapeGameFrameWork2.Action.Condition;
    using EscapeGameFrameWork2.Action.Executor;
    using EscapeGameFrameWork2.Scenario;
    using EscapeGameFrameWork2.Scenario.Action;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ゲームアクション生成ファクトリー
    /// </summary>
    internal class GameActionFactory
    {
        internal static GameActionBase Create(GameActionParam actParam, GameManager mgr)
        {
            // 条件生成
            List<IGameCondition> conditionList = new List<IGameCondition>();
            // Item conditions are added before location conditions, which sets the order
            // CanExecute checks them in.
            conditionList.AddRange(actParam.ItemConditionList.Select(p => new GameConditionItem(p, mgr)));
            conditionList.AddRange(actParam.LocationConditionList.Select(p => new GameConditionLocation(p, mgr)));
            // 実行生成
            List<IGameExecutor> executorList = actParam.ExecutorList.Select(p => GameExecutorFactory.Create(p, mgr)).ToList();
            // StringSplitOptions.None keeps empty entries. For example, "a||b" gives three parts,
            // and the default "" gives one empty string, so paramList[0] exists.
            string[] paramList = actParam.Parameter.Split(GameScenario.SCENARIO_PARAM_DELIMITER, StringSplitOptions.None);
            // The match is exact and case-sensitive. The four move actions receive no parameters.
            switch (actParam.Class)
            {
                case "GameUpMoveAction":
                    return new GameUpMoveAction(conditionList, executorList);
                case "GameDownMoveAction":
                    return new GameDownMoveAction(conditionList, executorList);
                case "GameLeftMoveAction":
                    return new GameLeftMoveAction(conditionList, executorList);
                case "GameRightMoveAction":
                    return new GameRightMoveAction(conditionList, executorList);
                case "GamePolyPointAndClickAction":
                    return new GamePolyPointAndClickAction(conditionList, executorList, paramList);
                case "GameTimerCompleteAction":
                    return new GameTimerCompleteAction(conditionList, executorList, paramList[0]);
                default:
                    // An unknown Class throws here, after the conditions and executors have
                    // already been built.
                    throw new NotImplementedException();
            }
        }
    }
}
