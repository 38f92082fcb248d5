/*
 * Prism module that registers TelemetryLoggerView (telemetry logger screen) against RegionNames.TelemetryLoggerViewRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class TelemetryLoggerModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public TelemetryLoggerModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.TelemetryLoggerViewRegion, typeof(TelemetryLoggerView));
        }
    }
}
