// Stand-in for GMap.NET.Core projections: tile/pixel/latitude-longitude conversions. The WMS tile
// address is built from these results, so the spherical Mercator maths is done for real.
using System;

namespace GMap.NET
{
    public abstract class PureProjection
    {
        public abstract GSize TileSize { get; }

        public abstract PointLatLng FromPixelToLatLng(long x, long y, int zoom);

        public abstract GPoint FromLatLngToPixel(double lat, double lng, int zoom);

        public PointLatLng FromPixelToLatLng(GPoint p, int zoom)
        {
            return FromPixelToLatLng(p.X, p.Y, zoom);
        }

        public GPoint FromLatLngToPixel(PointLatLng p, int zoom)
        {
            return FromLatLngToPixel(p.Lat, p.Lng, zoom);
        }

        /// <summary>Top-left pixel of a tile.</summary>
        public GPoint FromTileXYToPixel(GPoint tile)
        {
            return new GPoint(tile.X * TileSize.Width, tile.Y * TileSize.Height);
        }
    }
}

namespace GMap.NET.Projections
{
    /// <summary>Spherical (web) Mercator on 256-pixel tiles: the world is 256 * 2^zoom pixels
    /// wide, pixel (0, 0) is at latitude 85.05 north, longitude 180 west.</summary>
    public class MercatorProjection : PureProjection
    {
        public static readonly MercatorProjection Instance = new MercatorProjection();

        private const double MinLatitude = -85.05112878;
        private const double MaxLatitude = 85.05112878;

        public override GSize TileSize
        {
            get { return new GSize(256, 256); }
        }

        public override PointLatLng FromPixelToLatLng(long x, long y, int zoom)
        {
            double mapSize = MapSize(zoom);
            var xx = Clip(x, 0, mapSize - 1) / mapSize - 0.5;
            var yy = 0.5 - Clip(y, 0, mapSize - 1) / mapSize;
            var lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            var lng = 360 * xx;
            return new PointLatLng(lat, lng);
        }

        public override GPoint FromLatLngToPixel(double lat, double lng, int zoom)
        {
            lat = Clip(lat, MinLatitude, MaxLatitude);
            var x = (lng + 180) / 360;
            var sinLat = Math.Sin(lat * Math.PI / 180);
            var y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);
            double mapSize = MapSize(zoom);
            return new GPoint((long)Clip(x * mapSize + 0.5, 0, mapSize - 1),
                              (long)Clip(y * mapSize + 0.5, 0, mapSize - 1));
        }

        private long MapSize(int zoom)
        {
            return TileSize.Width << zoom;
        }

        private static double Clip(double n, double min, double max)
        {
            return Math.Min(Math.Max(n, min), max);
        }
    }
}
