/*
 * Prism module that registers NetworkInterfacesView (network interface list) against RegionNames.NetworkInterfacesRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class NetworkInterfacesViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public NetworkInterfacesViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.NetworkInterfacesRegion, typeof(NetworkInterfacesView));
        }
    }
}
