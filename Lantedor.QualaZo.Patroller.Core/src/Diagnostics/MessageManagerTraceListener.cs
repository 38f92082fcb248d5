/*
 * Forwards trace output to MessageManager.This, always through PostError. The TraceEvent overloads
 * drop every event type except Error and Critical, while Write and WriteLine forward all text
 * under an Information label with an empty source. Every path ends in the private Trace method,
 * which prefixes the event type to the message. The TraceSource extensions raise events with id 0
 * at Error, Information or Warning level, and of these only the TraceError calls pass this
 * listener's filter.
 */
using System.Diagnostics;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Core.Diagnostics
{
    /// <summary>
    /// Able to listen to a <see cref="TraceSource"/> or <see cref="Trace"/> and post them in <see cref="MessageManager.This"/>
    /// </summary>
    internal sealed class MessageManagerTraceListener : TraceListener
    {
        #region TraceListener
        /// <inheritdoc/>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Warning, Information and Verbose events return here, so only failures reach the
            // message manager.
            if (eventType != TraceEventType.Error && eventType != TraceEventType.Critical)
                return;

            // Formatting happens only after filtering; for example, "Read {0}" with args [42]
            // gives "Read 42", and a format with more placeholders than args throws
            // FormatException.
            Trace(source, eventType, string.Format(format, args));
        }

        /// <inheritdoc/>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (eventType != TraceEventType.Error && eventType != TraceEventType.Critical)
                return;

            Trace(source, eventType, message);
        }

        /// <inheritdoc/>
        public override void Write(string message)
        {
            // Write and WriteLine behave the same here, so line breaks are not kept, and the text
            // is posted as an error even though it is labelled Information.
            Trace(string.Empty, TraceEventType.Information, message);
        }

        /// <inheritdoc/>
        public override void WriteLine(string message)
        {
            Trace(string.Empty, TraceEventType.Information, message);
        }

        /// <inheritdoc/>
        public override bool IsThreadSafe
        {
            // Returning true means a TraceSource does not lock around calls to this listener, so
            // it may be called from several threads at once.
            get { return true; }
        }
        #endregion

        private static void Trace(string source, TraceEventType eventType, string message)
        {
            // For example, source "Net", type Error and message "timeout" post "[Error] - timeout"
            // under the source "Net".
            MessageManager.This.PostError(source, $"[{eventType}] - {message}");
        }
    }

    /// <summary>
    /// Each overload passes event id 0, so callers cannot set an id through these helpers.
    /// </summary>
    public static class TraceSourceExtension
    {
        public static void TraceError(this TraceSource source, string format, params object[] args)
        {
            source.TraceEvent(TraceEventType.Error, 0, format, args);
        }

        public static void TraceError(this TraceSource source, string message)
        {
            source.TraceEvent(TraceEventType.Error, 0, message);
        }

        public static void TraceInformation(this TraceSource source, string format, params object[] args)
        {
            source.TraceEvent(TraceEventType.Information, 0, format, args);
        }

        public static void TraceInformation(this TraceSource source, string message)
        {
            source.TraceEvent(TraceEventType.Information, 0, message);
        }

        public static void TraceWarning(this TraceSource source, string format, params object[] args)
        {
            source.TraceEvent(TraceEventType.Warning, 0, format, args);
        }

        public static void TraceWarning(this TraceSource source, string message)
        {
            source.TraceEvent(TraceEventType.Warning, 0, message);
        }
    }
}
