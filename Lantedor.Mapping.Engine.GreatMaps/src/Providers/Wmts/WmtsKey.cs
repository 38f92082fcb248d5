/*
 * Lists the WMTS request parameter keys, each tagged with a WmtsValue attribute that gives its
 * upper-case query-string name. Unlike the WMS keys, the attribute takes no version, so every key
 * has exactly one name.
 */
namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wmts
{
    public enum WmtsKey
    {
        [WmtsValue("REQUEST")]
        Request,

        [WmtsValue("SERVICE")]
        Service,

        [WmtsValue("VERSION")]
        Version,

        /// <summary>
        /// Singular and plural forms such as LAYER and LAYERS, or STYLE and STYLES, are separate
        /// members with distinct names.
        /// </summary>
        [WmtsValue("LAYER")]
        Layer,

        [WmtsValue("LAYERS")]
        Layers,

        [WmtsValue("STYLE")]
        Style,

        [WmtsValue("STYLES")]
        Styles,

        [WmtsValue("FORMAT")]
        Format,

        [WmtsValue("TILEMATRIXSET")]
        TileMatrixSet,

        [WmtsValue("TILEMATRIX")]
        TileMatrix,

        [WmtsValue("TILEROW")]
        TileRow,

        [WmtsValue("TILECOL")]
        TileCol,

        [WmtsValue("WIDTH")]
        Width,

        [WmtsValue("HEIGHT")]
        Height,

        [WmtsValue("SRS")]
        Srs,

        [WmtsValue("TRANSPARENT")]
        Transparent,

        [WmtsValue("BBOX")]
        BoundingBox
    }
}
