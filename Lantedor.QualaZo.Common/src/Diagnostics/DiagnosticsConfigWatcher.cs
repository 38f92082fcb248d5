/*
 * Reloads the process's trace configuration when one config file changes on disk. The watcher
 * reports name, size and write changes across the file's whole directory. The handlers keep only
 * events for that file and restart a one-shot timer, whose callback calls Trace.Refresh so trace
 * sources re-read their settings. Dispose sets a flag that every handler checks first.
 */
using System;
using System.IO;
using System.Configuration;
using System.Diagnostics;
using System.Threading;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    public class DiagnosticsConfigWatcher : IDisposable
    {
        private readonly Timer m_debouncingTimer;

        private readonly string m_fileName;
        private readonly FileSystemWatcher m_watcher;
        private bool m_disposed;

        public DiagnosticsConfigWatcher(string configFile)
        {
            m_debouncingTimer = new Timer(OnTimer);

            // A bare name such as "app.config" yields an empty directory, so the current directory
            // is watched instead.
            var path = Path.GetDirectoryName(configFile);
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.CurrentDirectory;
            }

            m_fileName = Path.GetFileName(configFile);
            m_watcher = new FileSystemWatcher(path, "*.*")
            {
                NotifyFilter = NotifyFilters.FileName
                               | NotifyFilters.Size
                               | NotifyFilters.LastWrite
            };

            m_watcher.Changed += OnFileChanged;
            m_watcher.Created += OnFileChanged;
            m_watcher.Renamed += OnFileRenamed;

            // begin watching.
            m_watcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            if (!m_disposed)
            {
                m_disposed = true;
                m_debouncingTimer.Dispose();
                m_watcher.EnableRaisingEvents = false;
                m_watcher.Dispose();
            }
        }

        /// <summary>
        /// Define the event handlers.
        /// </summary>
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            if (m_disposed)
            {
                return;
            }

            // Events for every other file in the directory are dropped here; the name comparison
            // is case-sensitive.
            if (e.Name == m_fileName)
            {
                DebounceReloadDiagnosticsConfig();
            }
        }

        /// <summary>
        /// Define the event handlers.
        /// </summary>
        private void OnFileRenamed(object sender, RenamedEventArgs e)
        {
            if (m_disposed)
            {
                return;
            }

            // e.Name is the new name, so renaming another file onto the config name also triggers
            // a reload.
            if (e.Name == m_fileName)
            {
                DebounceReloadDiagnosticsConfig();
            }
        }

        private void OnTimer(object state)
        {
            if (m_disposed)
            {
                return;
            }

            ReloadDiagnosticsConfig();
        }

        private static void ReloadDiagnosticsConfig()
        {
            // A malformed or half-written file makes the refresh throw; the error is ignored and
            // the next save tries again.
            try
            {
                Trace.Refresh();
            }
            catch (ConfigurationErrorsException)
            {
            }
        }

        private void DebounceReloadDiagnosticsConfig()
        {
            if (m_disposed)
            {
                return;
            }

            try
            {
                // Each event pushes the single firing 200 ms later, so a burst of writes yields
                // one reload; Timeout.Infinite keeps the timer from repeating.
                m_debouncingTimer.Change(200, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
