/*
 * Trace listener that accepts every event, Write and WriteLine call and funnels them into one
 * private Trace method, which drops the message, so attaching it silences trace output.
 */
using System.Diagnostics;


namespace Lantedor.QualaZo.Matching.Diagnostics
{
    /// <summary>
    ///     Trace listener that routes all trace output to a single handler, which discards it
    /// </summary>
    public sealed class CustomConsoleTraceListener : TraceListener
    {
        #region Methods

        #region Members

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Arguments are formatted before the message is dropped, so a format string whose
            // placeholders exceed args still throws FormatException.
            Trace(source, eventType, args == null ? format : string.Format(format, args));
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            Trace(source, eventType, message);
        }

        public override void Write(string message)
        {
            Trace(string.Empty, TraceEventType.Information, message);
        }

        public override void WriteLine(string message)
        {
            // WriteLine adds no line break; both write calls pass an empty source and the
            // Information level.
            Trace(string.Empty, TraceEventType.Information, message);
        }

        #endregion

        private static void Trace(string source, TraceEventType eventType, string message)
        {
            
        }


        #endregion
    }
}
