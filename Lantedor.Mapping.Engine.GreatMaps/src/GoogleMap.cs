/*
 * Points the map control inherited from GreatMap at the Google map provider and reports a features
 * set built with false; unlike the Bing maps, it assigns no client key.
 */
using Lantedor.Mapping.Interface;
using GMap.NET.MapProviders;


namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Represents the google map.
    /// </summary>
    [MappingType(MappingType.Google, @"{633F32CA-5FFA-41A0-BF39-48F3DAE5B0C1}", "Google map")]
    public class GoogleMap : GreatMap
    {
        public GoogleMap()
            : base()
        {
            m_map.MapProvider = GMapProviders.GoogleMap;
        }

        /// <summary>
        /// Gets the features set.
        /// </summary>
        public override IMapEngineFeaturesSet FeaturesSet
        {
            get
            {
                // Each read of this property creates a new features set.
                return new MapEngineFeaturesSet(false);
            }
        }
    }
}
