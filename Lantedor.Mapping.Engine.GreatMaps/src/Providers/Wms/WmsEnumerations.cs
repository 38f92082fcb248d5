/*
 * Defines the WMS request parameter keys and the protocol versions that decide their query-string
 * names. Each key carries one or more WmsValue attributes that pair a version with the upper-case
 * name, so one key can map to different text per version.
 */
namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
    public enum WmsKey
    {
        [WmsValue(WmsVersion.Independent, "BBOX")]
        BoundingBox,
        [WmsValue(WmsVersion.Independent, "FORMAT")]
        Format,
        [WmsValue(WmsVersion.Independent, "LAYERS")]
        Layers,
        [WmsValue(WmsVersion.Independent, "HEIGHT")]
        Height,
        [WmsValue(WmsVersion.Independent, "REQUEST")]
        Request,
        [WmsValue(WmsVersion.Independent, "SERVICE")]
        Service,
        /// <summary>
        /// The spatial reference parameter is SRS in WMS 1.1.1 and CRS in 1.3.0, so it has one
        /// attribute per version instead of Independent.
        /// </summary>
        [WmsValue(WmsVersion.V111, "SRS")]
        [WmsValue(WmsVersion.V130, "CRS")]
        SpatialReference,
        [WmsValue(WmsVersion.Independent, "STYLES")]
        Styles,
        [WmsValue(WmsVersion.Independent, "TILED")]
        Tiled,
        [WmsValue(WmsVersion.Independent, "TRANSPARENT")]
        Transparent,
        [WmsValue(WmsVersion.Independent, "VERSION")]
        Version,
        [WmsValue(WmsVersion.V111, "X")]
        [WmsValue(WmsVersion.V130, "I")]
        X,
        [WmsValue(WmsVersion.V111, "Y")]
        [WmsValue(WmsVersion.V130, "J")]
        Y,
        [WmsValue(WmsVersion.Independent, "WIDTH")]
        Width,
    }

    public enum WmsVersion
    {
        /// <summary>
        /// Independent marks a name that is the same in every version.
        /// </summary>
        Independent,
        V130,
        V111,
    }
}
