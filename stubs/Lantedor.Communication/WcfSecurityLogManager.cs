// Stand-in for Lantedor.Communication (the maker's WCF library): WcfSecurityLogManager, the switch
// and event through which the secured WCF channels report their encryption events, and LogMessage.
using System;

namespace Lantedor.Communication.Diagnostics
{
    public enum LogSeverity
    {
        Information,
        Warning,
        Error
    }

    public class LogMessage
    {
        public LogMessage(LogSeverity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        public LogSeverity Severity { get; }

        public string Message { get; }
    }

    public static class WcfSecurityLogManager
    {
        public static bool EnableLogging { get; set; }

        public static event Action<LogMessage> NewLog;
    }
}
