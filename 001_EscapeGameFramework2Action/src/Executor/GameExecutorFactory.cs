/*
 * Turns one scenario action entry into an executor object. The parameter string is split on the
 * scenario delimiter, the class name picks a constructor, and each case converts positional fields
 * to the types that constructor needs. Layer changers and copiers use two private helpers that
 * slice the flat field list into index-aligned arrays. Parse errors surface as exceptions while
 * the executor is created, not when it runs.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Scenario;
    using EscapeGameFrameWork2.Scenario.Action.Executor;
    using System.Collections.Generic;

    /// <summary>
    /// ゲーム実行アクション生成ファクトリー
    /// </summary>
    internal class GameExecutorFactory
    {
        /// <summary>
        /// Empty fields are kept (StringSplitOptions.None), so positions stay fixed even when a
        /// field is blank; the result is never null, because each case assigns it and the default
        /// case throws.
        /// </summary>
        internal static IGameExecutor Create(GameExecutorParam exeParam, GameManager mgr)
        {
            // parse実行引数
            string[] paramList = exeParam.Parameter.Split(GameScenario.SCENARIO_PARAM_DELIMITER, StringSplitOptions.None);
            // 実行クラス生成
            IGameExecutor? returnExeObj = null;
            // Matching is on the exact, case-sensitive class name.
            switch (exeParam.Class)
            {
                // ==============================
                // ロケーション
                // ==============================
                case "GameLocationChanger":
                    // Field 0 is the destination location name.
                    returnExeObj = new GameLocationChanger(
                        paramList[0], mgr
                        );
                    break;
                case "GameLocationBaseStatusChanger":
                    // Layout: location name, function name, optional value. A missing third field
                    // passes null, which the changer base turns into a step count of 1 for Forward
                    // and Rewind; function names are parsed case-sensitively, unlike the audio
                    // operator words.
                    returnExeObj = new GameLocationBaseStatusChanger(
                        paramList[0],
                        (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[1]),
                        paramList.Length > 2 ? paramList[2] : null,
                        mgr
                        );
                    break;
                case "GameLocationBaseStatusExchanger":
                    // Fields 0 and 1 are the two locations whose base statuses are exchanged.
                    returnExeObj = new GameLocationBaseStatusExchanger(
                        paramList[0], paramList[1], mgr
                        );
                    break;
                case "GameLocationLayerStatusChanger":
                    // Layout: repeated triples of location, layer status name and index, then the
                    // function name, then an optional value.
                    GameExecutorFactory.makeGameLayerStatusChangerParamList(paramList,
                        out string[] locNames, out string[] locStatusNames, out int[] locIndices);
                    // Field count mod 3 shows whether a value follows. Eight fields [A, door, 0,
                    // B, lamp, 1, Direct, on] give 8 % 3 == 2, so there are triples (A, door, 0)
                    // and (B, lamp, 1), function Direct and value "on".
                    if (paramList.Length % 3 == 2)
                    {
                        returnExeObj = new GameLocationLayerStatusChanger(
                            locNames, locStatusNames, locIndices,
                            (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[paramList.Length - 2]),
                            paramList[paramList.Length - 1],
                            mgr);
                    }
                    else
                    {
                        // Otherwise the last field is the function and no value is passed; seven
                        // fields [A, door, 0, B, lamp, 1, Forward] give two triples and Forward
                        // with a count of 1.
                        returnExeObj = new GameLocationLayerStatusChanger(
                            locNames, locStatusNames, locIndices,
                            (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[paramList.Length - 1]),
                            null,
                            mgr);
                    }
                    break;
                case "GameLocationLayerStatusCopier":
                    // Layout: groups of six fields (source location, status and index, then
                    // destination location, status and index), returned as six index-aligned
                    // arrays.
                    GameExecutorFactory.makeGameLayerStatusCopierParamList(paramList,
                        out string[] srcLocationNames, out string[] srcLocationStatusNames, out int[] srcLocationIndices,
                        out string[] dstLocationNames, out string[] dstLocationStatusNames, out int[] dstLocationIndices);
                    returnExeObj = new GameLocationLayerStatusCopier(
                        srcLocationNames, srcLocationStatusNames, srcLocationIndices,
                        dstLocationNames, dstLocationStatusNames, dstLocationIndices,
                        mgr);
                    break;
                case "GameLocationLayerStatusExchanger":
                    // Exactly six fields: the first side's location, layer status and index, then
                    // the second side's; both indices go through int.Parse.
                    returnExeObj = new GameLocationLayerStatusExchanger(
                        paramList[0], paramList[1], int.Parse(paramList[2]),
                        paramList[3], paramList[4], int.Parse(paramList[5]),
                        mgr);
                    break;
                // ==============================
                // アイテム
                // ==============================
                case "GameItemBaseStatusChanger":
                    // Same layout as the location base changer: item name, function name, optional
                    // value.
                    returnExeObj = new GameItemBaseStatusChanger(
                        paramList[0],
                        (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[1]),
                        paramList.Length > 2 ? paramList[2] : null,
                        mgr);
                    break;
                case "GameItemBaseStatusExchanger":
                    returnExeObj = new GameItemBaseStatusExchanger(
                        paramList[0], paramList[1],
                        mgr);
                    break;
                case "GameItemLayerStatusChanger":
                    // Same triples-then-function layout as the location layer changer, applied to
                    // items.
                    GameExecutorFactory.makeGameLayerStatusChangerParamList(paramList,
                        out string[] itemNames, out string[] itemStatusNames, out int[] itemIndices);
                    // 3n+2 fields means a value follows the function name.
                    if (paramList.Length % 3 == 2)
                    {
                        returnExeObj = new GameItemLayerStatusChanger(
                            itemNames, itemStatusNames, itemIndices,
                            (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[paramList.Length - 2]),
                            paramList[paramList.Length - 1],
                            mgr);
                    }
                    else
                    {
                        // The last field is the function, and no value is passed.
                        returnExeObj = new GameItemLayerStatusChanger(
                            itemNames, itemStatusNames, itemIndices,
                            (GameStatusChangeFunction)Enum.Parse(typeof(GameStatusChangeFunction), paramList[paramList.Length - 1]),
                            null,
                            mgr);
                    }
                    break;
                case "GameItemLayerStatusCopier":
                    // Six-field groups, as for the location copier.
                    GameExecutorFactory.makeGameLayerStatusCopierParamList(paramList,
                        out string[] srcItemNames, out string[] srcItemStatusNames, out int[] srcItemIndices,
                        out string[] dstItemNames, out string[] dstItemStatusNames, out int[] dstItemIndices);
                    returnExeObj = new GameItemLayerStatusCopier(
                        srcItemNames, srcItemStatusNames, srcItemIndices,
                        dstItemNames, dstItemStatusNames, dstItemIndices,
                        mgr);
                    break;
                case "GameItemLayerStatusExchanger":
                    // Six fields describing two (item, layer status, index) sides.
                    returnExeObj = new GameItemLayerStatusExchanger(
                        paramList[0], paramList[1], int.Parse(paramList[2]),
                        paramList[3], paramList[4], int.Parse(paramList[5]),
                        mgr);
                    break;
                // ==============================
                // オーディオ
                // ==============================
                case "GameBgmPlayer":
                    // Field 0 is the operator word, Play or Stop in any case.
                    returnExeObj = new GameBgmPlayer(
                        paramList[0], mgr
                        );
                    break;
                case "GameSePlayer":
                    // Field 0 is the sound effect resource name handed to PlaySe.
                    returnExeObj = new GameSePlayer(
                        paramList[0], mgr
                        );
                    break;
                case "GameItemHandler":
                    // The whole field list is passed on: the item name first, then any number of
                    // operator words that GameItemHandler combines.
                    returnExeObj = new GameItemHandler(
                        paramList, mgr
                        );
                    break;
                // ==============================
                // メッセージ表示
                // ==============================
                case "GameMessageSetter":
                    // All fields become message lines, joined by GameString.ConvertToMultiLine.
                    returnExeObj = new GameMessageSetter(
                        paramList, mgr
                        );
                    break;
                // ==============================
                // タイマー
                // ==============================
                case "GameTimerStarter":
                    // Fields: timer name, a duration parsed with the current culture's number
                    // format, and a flag that bool.Parse accepts only as "True" or "False" in any
                    // case.
                    returnExeObj = new GameTimerStarter(
                        paramList[0], double.Parse(paramList[1]), bool.Parse(paramList[2]),
                        mgr
                        );
                    break;
                // ==============================
                // 出現情報
                // ==============================
                case "GameHintCloser":
                    // Field 0 is the name of the hint to mark closed.
                    returnExeObj = new GameHintCloser(
                        paramList[0], mgr
                        );
                    break;
                // ==============================
                // アイテム獲得
                // ==============================
                case "GameItemAcquirer":
                    // Field 1, when present, sets the message language; otherwise null makes the
                    // acquirer use the manager's language code.
                    returnExeObj = new GameItemAcquirer(
                        paramList[0], paramList.Length >= 2 ? paramList[1] : null,
                        mgr
                        );
                    break;
                case "GameItemAcquirerNoMsg":
                    // Item name only; the item is acquired without a message.
                    returnExeObj = new GameItemAcquirerNoMsg(
                        paramList[0], mgr
                        );
                    break;
                case "GameStartEventNotifier":
                    // Field 0 is passed to NotifyGameStarted as the new start location name.
                    returnExeObj = new GameStartEventNotifier(
                        paramList[0], mgr
                        );
                    break;
                case "GameEndEventNotifier":
                    // Needs no fields, and any that are given are ignored.
                    returnExeObj = new GameEndEventNotifier(
                        mgr
                        );
                    break;
                // An unrecognised class name fails at creation with NotImplementedException.
                default: 
                    throw new NotImplementedException();
            }
            return returnExeObj;
        }
        /// <summary>
        /// 指定項目のパラメータ名リスト
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="entityNameList"></param>
        /// <param name="statusNameList"></param>
        /// <param name="indexList"></param>
        private static void makeGameLayerStatusChangerParamList(string[] paramList,
            out string[] entityNameList, out string[] statusNameList, out int[] indexList)
        {
            // Collects one (entity, status, index) triple per step of three. The bound Length - 2
            // stops before the trailing function field: with eight fields the loop runs for i = 0
            // and 3, and i = 6 fails 6 < 6, leaving fields 6 and 7 to the caller.
            List<string> enameList = new List<string>();
            List<string> snameList = new List<string>();
            List<int> idxList = new List<int>();
            for (int i = 0; i < paramList.Length - 2; i += 3)
            {
                enameList.Add(paramList[i]);
                snameList.Add(paramList[i + 1]);
                // int.Parse throws FormatException when an index field is not an integer.
                idxList.Add(int.Parse(paramList[i + 2]));
            }
            // The three arrays have one entry per triple, and the changer base indexes them in
            // step.
            entityNameList = enameList.ToArray();
            statusNameList = snameList.ToArray();
            indexList = idxList.ToArray();
        }
        /// <summary>
        /// Reads six fields per step and expects nothing after the last group; a field count that
        /// is not a multiple of six makes the last step read past the end and throw
        /// IndexOutOfRangeException. Twelve fields give two copy pairs.
        /// </summary>
        private static void makeGameLayerStatusCopierParamList(string[] paramList,
            out string[] srcEntityNameList, out string[] srcStatusNameList, out int[] srcIndexList,
            out string[] dstEntityNameList, out string[] dstStatusNameList, out int[] dstIndexList)
        {
            List<string> sEName = new List<string>();
            List<string> sSName = new List<string>();
            List<int> sIdx = new List<int>();
            List<string> dEName = new List<string>();
            List<string> dSName = new List<string>();
            List<int> dIdx = new List<int>();
            for (int i = 0; i < paramList.Length; i += 6)
            {
                sEName.Add(paramList[i]);
                sSName.Add(paramList[i + 1]);
                sIdx.Add(int.Parse(paramList[i + 2]));
                dEName.Add(paramList[i + 3]);
                dSName.Add(paramList[i + 4]);
                dIdx.Add(int.Parse(paramList[i + 5]));
            }
            // Source and destination arrays share positions, so element i of each describes copy
            // i.
            srcEntityNameList = sEName.ToArray();
            srcStatusNameList = sSName.ToArray();
            srcIndexList = sIdx.ToArray();
            dstEntityNameList = dEName.ToArray();
            dstStatusNameList = dSName.ToArray();
            dstIndexList = dIdx.ToArray();
        }
    }
}
