/*
 * Prism module that, on initialization, registers CanObd2DiagnosticsView with the region named
 * RegionNames.CanObd2DiagnosticsViewRegion, placing the vehicle-bus diagnostics screen into the
 * main window.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;


namespace NavigationDiagnostics.Views.Modules
{
    class CanObd2DiagnosticsViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public CanObd2DiagnosticsViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // Registration by type means the view is created later, through the container, when
            // that region is created.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.CanObd2DiagnosticsViewRegion, typeof(CanObd2DiagnosticsView));
        }
    }
}
