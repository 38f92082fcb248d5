/*
 * Selects the Bing satellite provider for the map control inherited from GreatMap, setting the
 * Bing client key first, and reports a features set built with false.
 */
using Lantedor.Mapping.Interface;
using GMap.NET.MapProviders;


namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Represents the bing satellite map.
    /// </summary>
    [MappingType(MappingType.BingSatellite, @"{E8BF654F-DBBF-4256-A113-DFE4BBA14991}", "Bing satellite")]
    public class BingSatelliteMap : GreatMap
    {
        public BingSatelliteMap() :
            base()
        {
            // The key goes on the library's static BingMap provider, shared across instances,
            // before the map is assigned a provider.
            GMapProviders.BingMap.ClientKey = Lantedor.Mapping.Interface.MapKeys.BingKey;
            m_map.MapProvider = GMapProviders.BingSatelliteMap;
        }

        /// <summary>
        /// Gets the features set.
        /// </summary>
        public override IMapEngineFeaturesSet FeaturesSet
        {
            get
            {
                return new MapEngineFeaturesSet(false);
            }
        }
    }
}
