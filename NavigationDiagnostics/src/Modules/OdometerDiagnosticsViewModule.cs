/*
 * Prism module that registers OdometerDiagnosticsView (odometer diagnostics screen) against RegionNames.OdometerDiagnosticsViewRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class OdometerDiagnosticsViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public OdometerDiagnosticsViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.OdometerDiagnosticsViewRegion, typeof(OdometerDiagnosticsView));
        }
    }
}
