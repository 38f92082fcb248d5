// Stand-in for GMap.NET.Core value types: a latitude/longitude point, a pixel or tile point, a
// pixel size and a latitude/longitude rectangle anchored at its top-left corner.
using System;
using System.Globalization;

namespace GMap.NET
{
    [Serializable]
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
        }
    }

    [Serializable]
    public struct GPoint
    {
        public static readonly GPoint Empty = new GPoint();

        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }

        public bool IsEmpty
        {
            get { return X == 0 && Y == 0; }
        }

        public void Offset(long dx, long dy)
        {
            X += dx;
            Y += dy;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{X={0}, Y={1}}}", X, Y);
        }
    }

    [Serializable]
    public struct GSize
    {
        public GSize(long width, long height)
        {
            Width = width;
            Height = height;
        }

        public long Width { get; set; }

        public long Height { get; set; }
    }

    /// <summary>Rectangle given by its top-left corner (north-west), its width in longitude and
    /// its height in latitude.</summary>
    [Serializable]
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public double WidthLng { get; set; }

        public double HeightLat { get; set; }

        public bool Contains(PointLatLng point)
        {
            return point.Lng >= Lng && point.Lng <= Lng + WidthLng
                && point.Lat <= Lat && point.Lat >= Lat - HeightLat;
        }
    }

    public enum AccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly
    }

    public enum MouseWheelZoomType
    {
        MousePositionAndCenter,
        MousePositionWithoutCenter,
        ViewCenter
    }

    public enum LanguageType
    {
        English,
        French,
        Spanish,
        ChineseTraditional,
        Portuguese,
        Dutch,
        Italian,
        Czech,
        German,
        Japanese,
        Swedish,
        Korean,
        Thai,
        Polish,
        Hindi,
        Arabic
    }

    public delegate void MapZoomChanged();

    public delegate void PositionChanged(PointLatLng point);

    public delegate void TileLoadComplete(long elapsedMilliseconds);
}
