/*
 * Prism module that registers HealthMonitorView (unit health screen) against RegionNames.HealthMonitorViewRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class HealthMonitorViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public HealthMonitorViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.HealthMonitorViewRegion, typeof(HealthMonitorView));
        }
    }
}
