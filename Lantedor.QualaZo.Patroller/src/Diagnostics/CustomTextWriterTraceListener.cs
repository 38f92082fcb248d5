/*
 * Writes trace events as tab-separated lines to the file named by initializeData, and raises the
 * status service's error flag for Critical or Error events. Both TraceEvent overloads reduce their
 * input to one message string and pass it to Trace. Trace first calls NotifyIfError and then
 * writes the line; the event cache and id are not written.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Patroller.Core;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Lantedor.QualaZo.Patroller.Diagnostics
{
    /// <summary>
    /// Used to log the services
    /// </summary>
    public sealed class CustomTextWriterTraceListener : TextWriterTraceListener
    {
        public CustomTextWriterTraceListener(string initializeData)
            : base(initializeData)
        {
            // Creates the folder of the log path so the file can be created in it. A bare file
            // name has no directory and skips this step.
            var directory = Path.GetDirectoryName(initializeData);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Writes formatted output, a new line terminator follows the message.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // A null args array is passed through unchanged as the message, because string.Format
            // throws on a null argument array.
            Trace(source, eventType, args == null ? format : string.Format(format, args));
        }

        /// <summary>
        /// Writes output indicating the trace event type and identifier.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            Trace(source, eventType, message);
        }

        /// <summary>The notify if error.</summary>
        /// <param name="eventType">The event type.</param>
        private static void NotifyIfError(TraceEventType eventType)
        {
            if (eventType == TraceEventType.Critical || eventType == TraceEventType.Error)
            {
                // If no status service is registered, the flag is skipped and the event is only
                // logged.
                var statusService = global::Lantedor.QualaZo.Common.ServiceProvider.QualazoServices.TryGet<IStatusService>();
                if (statusService != null)
                {
                    statusService.ErrorMessageDetected = true;
                }
            }
        }

        /// <summary>The trace in writer.</summary>
        /// <param name="source">The source.</param>
        /// <param name="eventType">The event type.</param>
        /// <param name="message">The message.</param>
        private void Trace(string source, TraceEventType eventType, string message)
        {
            NotifyIfError(eventType);
            // A named thread is shown as name:id, and an unnamed one as its id alone.
            var thread = Thread.CurrentThread.Name != null ?
                Thread.CurrentThread.Name + ":" + Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) :
                Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);

            // The columns are an invariant-culture timestamp to the millisecond, the thread
            // right-aligned to two characters, the event type padded to 12, the source padded to
            // 10, then the message. For example, thread 7 appears as " 7".
            Writer.WriteLine("{0}\t[{1,2}]\t{2,-12}\t{3,-10}\t{4}",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                thread,
                eventType,
                source,
                message);
        }
    }
}
