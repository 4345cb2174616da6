/*
 * Carries one message string as event data, set at construction and read-only to subscribers
 * afterward.
 */
using System;

namespace EscapeGameFrameWork2.Event
{
    public class GameMessageUpdateEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public GameMessageUpdateEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
