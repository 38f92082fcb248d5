/*
 * Prism module that, when the module catalog initializes it, registers SatellitesView with the
 * region named RegionNames.SatellitesViewRegion in the main window.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;


namespace NavigationDiagnostics.Views.Modules
{
    class SatellitesViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public SatellitesViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // Each time that region is created, a new SatellitesView is built through the
            // container, so its constructor parameters are resolved automatically.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.SatellitesViewRegion, typeof(SatellitesView));
        }
    }
}
