/*
 * Prism module that registers SettingsView (settings screen) against RegionNames.SettingsRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class SettingsViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public SettingsViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.SettingsRegion, typeof(SettingsView));
        }
    }
}
