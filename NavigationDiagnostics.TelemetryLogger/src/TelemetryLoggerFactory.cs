/*
 * Builds logger services that all share the event aggregator given here, each writing to its own
 * file path.
 */
using Prism.Events;

namespace NavigationDiagnostics.TelemetryLogger
{
    public class TelemetryLoggerFactory : ITelemetryLoggerFactory
    {
        readonly IEventAggregator m_eventAggregator;

        public TelemetryLoggerFactory(IEventAggregator eventAggregator)
        {
            m_eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Each call makes a new service, which opens the file at once.
        /// </summary>
        public ITelemetryLoggerService Create(string logFilePath)
        {
            return new TelemetryLoggerService(m_eventAggregator, logFilePath);
        }
    }
}
