/*
 * Lists the ways a status can change; their values run from 0 to 5 in declared order.
 */
namespace EscapeGameFrameWork2.Action
{
    /// <summary>
    /// ステータス変更方法
    /// </summary>
    internal enum GameStatusChangeFunction
    {
        Forward,
        Rewind,
        Direct,
        Reset,
        Visible,
        Invisible
    }
}
