/*
 * Carries one log message together with the local time at which the arguments were created.
 */
using System;

namespace AlgoTrade.BaseFunction
{
    public class LogMessageEventArgs:EventArgs
    {
        public string Message { get; private set; }
        public DateTime Timestamp { get; private set; }
        public LogMessageEventArgs(string message)
        {

                Timestamp = DateTime.Now;
            Message = message;

        }
    }
}
