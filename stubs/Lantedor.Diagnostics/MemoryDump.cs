// Stand-in for the maker's Lantedor.Diagnostics crash-dump and process-monitor parts: the options
// of a memory dump and the manager that writes it. Writing a process memory dump is a Windows
// service (MiniDumpWriteDump) this machine lacks, so CreateDump writes nothing and says so.
using System;
using System.Diagnostics;

namespace Lantedor.Diagnostics.Dump
{
    /// <summary>What to dump and why.</summary>
    public class DumpCaptureOptions
    {
        public int ProcessId { get; set; }

        public string OutputFolder { get; set; }

        public bool DumpHeap { get; set; }

        public string DumpReason { get; set; }

        public string DumpFileComment { get; set; }

        /// <summary>Options for the current process, dumping into <paramref name="outputFolder"/> (null: the current folder).</summary>
        public static DumpCaptureOptions CreateDefaultForCurrentProcess(string outputFolder)
        {
            return new DumpCaptureOptions
            {
                ProcessId = Process.GetCurrentProcess().Id,
                OutputFolder = outputFolder ?? Environment.CurrentDirectory,
            };
        }
    }

    /// <summary>Outcome of a dump attempt.</summary>
    public class DumpCaptureResult
    {
        public bool DumpCaptured { get; set; }

        public string OutputFileOrFolder { get; set; }
    }

    public static class MemoryDumpManager
    {
        /// <summary>No dump writer here: the result says that nothing was captured.</summary>
        public static DumpCaptureResult CreateDump(DumpCaptureOptions options)
        {
            return new DumpCaptureResult { DumpCaptured = false, OutputFileOrFolder = options?.OutputFolder };
        }
    }
}

namespace Lantedor.Diagnostics.Performance
{
    public class ProcessWellnessMonitor
    {
        public class ProcessWellnessMonitorConfiguration
        {
            public static ProcessWellnessMonitorConfiguration Default { get; } = new ProcessWellnessMonitorConfiguration();

            /// <summary>Whether a crash dump includes the heap.</summary>
            public bool CaptureHeap { get; set; }
        }
    }
}
