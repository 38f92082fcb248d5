/*
 * Points the map control inherited from GreatMap at the Bing map provider after setting the Bing
 * client key, and reports a features set built with false.
 */
using Lantedor.Mapping.Interface;
using GMap.NET.MapProviders;


namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Represent the bing map.
    /// </summary>
    [MappingType(MappingType.Bing, @"{26DB6B62-2B30-44DA-9DF0-B109FF9111E7}", "Bing")]
    public class GreatBingMap : GreatMap
    {
        public GreatBingMap() :
            base()
        {
            // The key is set on a static provider shared across instances, before the provider is
            // assigned.
            GMapProviders.BingMap.ClientKey = Lantedor.Mapping.Interface.MapKeys.BingKey;
            m_map.MapProvider = GMapProviders.BingMap;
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
