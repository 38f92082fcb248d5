// Stand-in for the maker's Lantedor.Windows.Data diagnostics: the trace of errors that the UI
// handles itself. Writes them to System.Diagnostics.Trace.
using System;

namespace Lantedor.Windows.Data.Diagnostics
{
    public static class ApplicationDiagnostic
    {
        public static void Trace(string message, Exception exception)
        {
            System.Diagnostics.Trace.TraceWarning("{0}: {1}", message, exception);
        }

        public static void Trace(string message)
        {
            System.Diagnostics.Trace.TraceWarning(message);
        }
    }
}
