using System;

namespace EscapeGameFrameWork2.Event
{
    /// <summary>
    /// ゲーム終了イベント引数
    /// </summary>
    public class GameEndEventArgs : EventArgs
    {
    }
}
