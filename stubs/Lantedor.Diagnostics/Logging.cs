// Stand-in for the maker's Lantedor.Diagnostics logging library: per-instance loggers and the
// trace entries they write. Does the work through System.Diagnostics.Trace: each entry is
// formatted with its arguments (and its exception and detailed message, when given) and written
// with its level and the name of the logging object's type.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Lantedor.Diagnostics.Logging
{
    /// <summary>One log message: text, optional exception and optional detailed message.</summary>
    public class TraceEntry
    {
        public TraceEntry(string format, params object[] args)
            : this(null, format, args)
        {
        }

        public TraceEntry(Exception exception, string format, params object[] args)
        {
            Exception = exception;
            Message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public string Message { get; }

        public Exception Exception { get; }

        public string DetailedMessage { get; private set; }

        public void SetDetailedMessage(string detailedMessage)
        {
            DetailedMessage = detailedMessage;
        }

        public override string ToString()
        {
            var text = Message;
            if (Exception != null)
                text += " " + Exception;
            if (!string.IsNullOrEmpty(DetailedMessage))
                text += Environment.NewLine + DetailedMessage;
            return text;
        }
    }

    public interface ILogger : IDisposable
    {
        void TraceError(TraceEntry entry);
        void TraceError(string format, params object[] args);
        void TraceError(Exception exception, string format, params object[] args);

        void TraceWarning(TraceEntry entry);
        void TraceWarning(string format, params object[] args);
        void TraceWarning(Exception exception, string format, params object[] args);

        void TraceInformation(TraceEntry entry);
        void TraceInformation(string format, params object[] args);
        void TraceInformation(Exception exception, string format, params object[] args);

        void TraceDebug(TraceEntry entry);
        void TraceDebug(string format, params object[] args);
        void TraceDebug(Exception exception, string format, params object[] args);
    }

    /// <summary>A logger named after the object that owns it, writing to System.Diagnostics.Trace.</summary>
    internal sealed class TraceLogger : ILogger
    {
        private readonly string m_source;

        public TraceLogger(object owner)
        {
            m_source = owner == null ? string.Empty : owner.GetType().Name;
        }

        public void TraceError(TraceEntry entry) => Write("Error", entry);
        public void TraceError(string format, params object[] args) => Write("Error", new TraceEntry(format, args));
        public void TraceError(Exception exception, string format, params object[] args) => Write("Error", new TraceEntry(exception, format, args));

        public void TraceWarning(TraceEntry entry) => Write("Warning", entry);
        public void TraceWarning(string format, params object[] args) => Write("Warning", new TraceEntry(format, args));
        public void TraceWarning(Exception exception, string format, params object[] args) => Write("Warning", new TraceEntry(exception, format, args));

        public void TraceInformation(TraceEntry entry) => Write("Information", entry);
        public void TraceInformation(string format, params object[] args) => Write("Information", new TraceEntry(format, args));
        public void TraceInformation(Exception exception, string format, params object[] args) => Write("Information", new TraceEntry(exception, format, args));

        public void TraceDebug(TraceEntry entry) => Write("Debug", entry);
        public void TraceDebug(string format, params object[] args) => Write("Debug", new TraceEntry(format, args));
        public void TraceDebug(Exception exception, string format, params object[] args) => Write("Debug", new TraceEntry(exception, format, args));

        public void Dispose()
        {
        }

        private void Write(string level, TraceEntry entry)
        {
            Trace.WriteLine(entry.ToString(), level + " " + m_source);
        }
    }

    public static class GlobalLogManager
    {
        public static ILogger CreateInstanceLogger(object owner)
        {
            return new TraceLogger(owner);
        }
    }
}

namespace Lantedor.Diagnostics.Logging.Core
{
    public sealed class LogManager
    {
        public static LogManager Instance { get; } = new LogManager();

        private LogManager()
        {
        }

        public ILogger CreateInstanceLogger(object owner)
        {
            return GlobalLogManager.CreateInstanceLogger(owner);
        }
    }
}
