/*
 * Fixed string keys for the screen regions, so code that places a view and code that declares the
 * region use one shared spelling. Each property returns a string literal, and since C# interns
 * literals, every call yields the same instance.
 */
namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Static, so the keys are read directly as RegionNames.X and never through an instance.
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// Region keys are plain strings, and two names match only when spelled exactly alike,
        /// letter case included.
        /// </summary>
        public static string NetworkInterfacesRegion
        {
            get { return "NetworkInterfacesRegion"; }
        }

        public static string DiscoveredUnitsRegion
        {
            get { return "DiscoveredUnitsRegion"; }
        }

        public static string OdometerDiagnosticsViewRegion
        {
            get { return "OdometerDiagnosticsViewRegion"; }
        }

        public static string HealthMonitorViewRegion
        {
            get { return "HealthMonitorViewRegion"; }
        }
        
        public static string SatellitesViewRegion
        {
            get { return "SatellitesViewRegion"; }
        }
        
        public static string DopViewRegion
        {
            get { return "DopViewRegion"; }
        }
        
        public static string GraphRegion
        {
            get { return "GraphRegion"; }
        }
        
        public static string CalibrationRegion
        {
            get { return "CalibrationRegion"; }
        }
        
        public static string SettingsRegion
        {
            get { return "SettingsRegion"; }
        }
        
        public static string GpsDiagnosticsRegion
        {
            get { return "GpsDiagnosticsRegion"; }
        }
        
        public static string ConnectedViewRegion
        {
            get { return "ConnectedViewRegion"; }
        }
        
        public static string TelemetryLoggerViewRegion
        {
            get { return "TelemetryLoggerViewRegion"; }
        }

        /// <summary>
        /// This returns the same text as TelemetryLoggerViewRegion, so both property names address
        /// one region, and content placed under either lands in the same place.
        /// </summary>
        public static string RecordPlaybackRegion
        {
            get { return "TelemetryLoggerViewRegion"; }
        }

        public static string StatusBarRegion
        {
            // Each remaining property returns text identical to its own name, which keeps a name
            // and its key easy to match.
            get { return "StatusBarRegion"; }
        }

        public static string CanObd2DiagnosticsViewRegion
        {
            get { return "CanObd2DiagnosticsViewRegion"; }
        }

        public static string RtcmViewRegion
        {
            get { return "RtcmViewRegion"; }
        }
    }
}
