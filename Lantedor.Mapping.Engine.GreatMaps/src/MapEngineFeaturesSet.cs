using Lantedor.Mapping.Interface;

namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Features a GreatMap engine supports.
    /// </summary>
    public class MapEngineFeaturesSet : IMapEngineFeaturesSet
    {
        public MapEngineFeaturesSet(bool supportsDataCaching)
        {
            SupportsDataCaching = supportsDataCaching;
        }

        /// <summary>
        /// True when tiles can be served from a local cache file only.
        /// </summary>
        public bool SupportsDataCaching { get; private set; }
    }
}
