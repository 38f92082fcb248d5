/*
 * Prism module that registers StatusBarView with RegionNames.StatusBarRegion during
 * initialization, so the status bar appears in that region of the main window.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class StatusBarViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public StatusBarViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // The view is built by the container when the region is created, which resolves any
            // constructor parameters StatusBarView declares.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.StatusBarRegion, typeof(StatusBarView));
        }
    }
}
