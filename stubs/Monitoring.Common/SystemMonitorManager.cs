// Stand-in for Monitoring.Common (the maker's system monitoring library): SystemMonitorManager,
// which holds the item monitors the patroller adds and logs what they report through an ILogger.
using System;
using System.Collections.Generic;

namespace Monitoring.Common
{
    public interface ILogger
    {
        void Info(string message);
        void Error(string message, Exception exception);
    }

    public interface IItemMonitor : IDisposable
    {
        string Name { get; }
        string Read();
    }

    public sealed class SystemMonitorManager : IDisposable
    {
        private readonly ILogger m_logger;
        private readonly List<IItemMonitor> m_monitors = new List<IItemMonitor>();

        public SystemMonitorManager(ILogger logger)
        {
            m_logger = logger;
        }

        public void AddMonitor(IItemMonitor monitor)
        {
            lock (m_monitors)
                m_monitors.Add(monitor);
            try
            {
                m_logger?.Info(monitor.Name + ": " + monitor.Read());
            }
            catch (Exception ex)
            {
                m_logger?.Error(monitor.Name + " could not be read.", ex);
            }
        }

        public void Dispose()
        {
            lock (m_monitors)
            {
                foreach (var monitor in m_monitors)
                    monitor.Dispose();
                m_monitors.Clear();
            }
        }
    }
}
