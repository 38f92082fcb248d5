/*
 * Contract for creating one logger service per log file path.
 */
namespace NavigationDiagnostics.TelemetryLogger
{
    public interface ITelemetryLoggerFactory
    {
        ITelemetryLoggerService Create(string logFilePath);
    }
}
