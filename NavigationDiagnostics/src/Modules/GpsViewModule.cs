/*
 * Prism module that registers GpsView (GPS status screen) against RegionNames.GpsDiagnosticsRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class GpsViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public GpsViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.GpsDiagnosticsRegion, typeof(GpsView));
        }
    }
}
