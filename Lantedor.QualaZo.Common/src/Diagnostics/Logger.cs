/*
 * Holds four named trace sources, each given a CustomConsoleTraceListener, and lets callers narrow
 * three of them, all but Settings, to warnings and errors at run time.
 */
using System.Diagnostics;
using Lantedor.QualaZo.Matching.Diagnostics;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    public static class Logger
    {
        /// <summary>
        /// Trace source for PlateLink
        /// </summary>
        public static readonly TraceSource PlateLink;

        /// <summary>
        /// Trace source for Curb sense
        /// </summary>
        public static readonly TraceSource CurbSense;

        /// <summary>
        /// Trace source for Matching
        /// </summary>
        public static readonly TraceSource Matching;

        /// <summary>
        /// Trace source for Settings
        /// </summary>
        public static readonly TraceSource Settings;

        /// <summary>
        /// Runs once before any field is first used; every source starts at SourceLevels.All, so
        /// information and verbose events pass until an Enable method is called with false.
        /// </summary>
        static Logger()
        {
            Matching = new TraceSource("Matching", SourceLevels.All);
            Matching.Listeners.Add(new CustomConsoleTraceListener());

            Settings = new TraceSource("Settings", SourceLevels.All);
            Settings.Listeners.Add(new CustomConsoleTraceListener());

            PlateLink = new TraceSource("PlateLink", SourceLevels.All);
            PlateLink.Listeners.Add(new CustomConsoleTraceListener());

            CurbSense = new TraceSource("CurbSense", SourceLevels.All);
            CurbSense.Listeners.Add(new CustomConsoleTraceListener());
        }

        public static void EnablePlateLinkInformationLogs(bool enabled)
        {
            // Warning already includes Error and Critical, so false keeps Critical, Error and
            // Warning events and drops Information and Verbose ones; true restores everything.
            PlateLink.Switch.Level = enabled ? SourceLevels.All : SourceLevels.Warning | SourceLevels.Error;
        }

        public static void EnableCurbSenseInformationLogs(bool enabled)
        {
            CurbSense.Switch.Level = enabled ? SourceLevels.All : SourceLevels.Warning | SourceLevels.Error;
        }

        public static void EnableMatchingInformationLogs(bool enabled)
        {
            Matching.Switch.Level = enabled ? SourceLevels.All : SourceLevels.Warning | SourceLevels.Error;
        }
    }
}
