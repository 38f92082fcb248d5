/*
 * A logger bound to one file path, with Start and Stop switching logging on and off.
 */
namespace NavigationDiagnostics.TelemetryLogger
{
    public interface ITelemetryLoggerService
    {
        string LogFilePath { get; }

        void Start();
        void Stop();
    }
}
