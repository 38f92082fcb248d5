/*
 * Logs each published navigation data update to a file that is opened, and overwritten, when the
 * service is built. Start subscribes the handler and Stop unsubscribes it and closes the file, so
 * updates are logged only between those calls. Each update becomes a timestamp line, one line per
 * field's aggregate data, and a blank line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Infrastructure;
using Prism.Events;

namespace NavigationDiagnostics.TelemetryLogger
{
    public class TelemetryLoggerService : ITelemetryLoggerService
    {
        readonly IEventAggregator m_eventAggregator;

        readonly StreamWriter m_streamWriter;

        public TelemetryLoggerService(
            IEventAggregator eventAggregator,
            string logFilePath)
        {
            m_eventAggregator = eventAggregator;
            LogFilePath = logFilePath;

            m_streamWriter = new StreamWriter(LogFilePath);
        }

        void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            // Updates that are not a concrete List are dropped, and nothing is written for them.
            if(!(diagnosticsList is List<INavigationField> navigationDataList))
            {
                return;
            }

            // ToFileTimeUtc gives 100-nanosecond ticks since 1601 UTC, written as an integer
            // followed by a colon.
            m_streamWriter.WriteLine(DateTime.UtcNow.ToFileTimeUtc()+":");
            foreach (var diagnostic in navigationDataList)
            {
                m_streamWriter.Write(diagnostic.GetAggregateData());
                // Writes only a line break, which ends this field's entry.
                m_streamWriter.WriteLine(string.Empty);
            }

            m_streamWriter.WriteLine();
            // Flushing after each update puts the whole record in the file without waiting for the
            // buffer to fill.
            m_streamWriter.Flush();
        }

        public void Start()
        {
            m_eventAggregator
                .GetEvent<NavigationDataUpdatedEvent>()
                .Subscribe(OnNavigationDataUpdated);
        }

        public void Stop()
        {
            m_eventAggregator
                .GetEvent<NavigationDataUpdatedEvent>()
                .Unsubscribe(OnNavigationDataUpdated);
            m_streamWriter.Close();
        }

        public string LogFilePath { get; }
    }
}
