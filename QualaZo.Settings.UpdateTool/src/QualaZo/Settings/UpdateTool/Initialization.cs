using System;
using System.IO;
using System.Threading;
using Lantedor.Diagnostics;
using Lantedor.Diagnostics.Dump;
using Lantedor.QualaZo.Common.Diagnostics;

namespace QualaZo.Settings.UpdateTool
{
    /// <summary>
    /// Helper class to initialize apps.
    /// </summary>
    public static class Initialization
    {
        /// <summary>
        /// Process exit code used when the UI thread handler ends the process after an
        /// OutOfMemoryException.
        /// </summary>
        private const int OutOfMemoryExitCode = 2;

        public static string DumpFolder { get; set; }
        public static bool ExitOnOutOfMemoryException { get; set; }
        public static bool GenerateDumpFiles { get; set; }
        private static string ApplicationName => AppDomain.CurrentDomain.FriendlyName;

        static Initialization()
        {
            // By default we trap crashes and save a dump
            GenerateDumpFiles = true;
        }

        /// <summary>
        /// Adds a default unhandled exception handler (bind GUI to Unhandled Exception event)
        /// </summary>
        public static void HandleUnhandledException()
        {
            // Must run before any window or control is created; with CatchException, UI thread
            // exceptions go to ThreadException instead of ending the process.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(
                System.Windows.Forms.UnhandledExceptionMode.CatchException);

            // Handle exceptions raised on UI thread
            System.Windows.Forms.Application.ThreadException += HandleThreadException;

            // Catch exceptions on all other threads
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
        }

        /// <summary>
        /// Runs for UI thread exceptions only. The process keeps running afterwards unless the
        /// exception is an OutOfMemoryException and ExitOnOutOfMemoryException is set.
        /// </summary>
        private static void HandleThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // ThreadAbortException for WCF is raised from internal code (nothing to do about it)
            if (!(e.Exception is ThreadAbortException))
            {
                try
                {
                    if (Program.UpdateLogFile != null)
                    {
                        // The inner catch keeps a failing log write from stopping the error post
                        // below.
                        try
                        {
                            Program.UpdateLogFile.WriteLine("'" + ApplicationName + "' unhandled thread exception." + e.Exception, 0);
                        }
                        catch (Exception)
                        {
                            // Do not block the logger ...
                        }
                    }
                    MessageManager.This.PostError("Unhandled", "'" + ApplicationName + "' unhandled thread exception.", e.Exception);
                }
                finally
                {
                    // Bad idea to ignore out of memory
                    if (e.Exception is OutOfMemoryException && ExitOnOutOfMemoryException)
                    {
                        // Sits in finally, so the exit still happens when logging or posting
                        // throws.
                        Environment.Exit(OutOfMemoryExitCode);
                    }
                }
            }
        }

        /// <summary>
        /// Runs for exceptions on any thread that nothing caught. When IsTerminating is true, the
        /// process ends after this handler returns, so the dump has to be written here.
        /// </summary>
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                if (e.IsTerminating)
                {
                    // ExceptionObject may be a non-Exception object; the "as" cast then passes
                    // null.
                    MessageManager.This.PostFatalError("Unhandled", "'" + ApplicationName + "' unhandled terminating exception.", e.ExceptionObject as Exception);
                }
                else
                {
                    MessageManager.This.PostError("Unhandled", "'" + ApplicationName + "' unhandled exception.", e.ExceptionObject as Exception);
                }
            }
            else
            {
                MessageManager.This.PostError("Unhandled", "'" + ApplicationName + "' unhandled exception.", (Exception)null);
            }

            // Will add crash dump, we found out the exception is not to catastrophic and if it is
            // then it will not work
            if (GenerateDumpFiles)
            {
                // We store the dumps in the current directory

                // using the dump folder if set
                var dumpFolder = string.IsNullOrEmpty(DumpFolder)
                    ? Directory.GetCurrentDirectory()
                    : DumpFolder;

                // Attempt to cleanup any dump on the disk
                try
                {
                    // Deletes every earlier .dmp in the folder first, so only the newest crash
                    // dump is kept. If listing or deleting fails, the new dump is still attempted.
                    foreach (var file in Directory.GetFiles(dumpFolder, "*.dmp"))
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
                catch
                {
                }

                var options = DumpCaptureOptions.CreateDefaultForCurrentProcess(null);
                options.DumpHeap = Lantedor.Diagnostics.Performance.ProcessWellnessMonitor.ProcessWellnessMonitorConfiguration.Default.CaptureHeap;
                options.DumpReason = "UnhandledException";
                options.DumpFileComment = "UnhandledException in UpdateTool";
                var result = MemoryDumpManager.CreateDump(options);

                // The null-conditional check treats a null result the same as a failed capture.
                if (result?.DumpCaptured == true)
                {
                    string message = $"Memory dump created at {result.OutputFileOrFolder}";
                    MessageManager.This.PostError("DumpFile", message);
                }
            }
        }
    }
}
