/*
 * Prism module that registers ConnectedView (connection status) against RegionNames.ConnectedViewRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class ConnectedViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public ConnectedViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.ConnectedViewRegion, typeof(ConnectedView));
        }
    }
}
