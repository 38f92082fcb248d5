// Stand-in for the maker's Lantedor.Mapping.Interface map-engine contracts: the engine, its layers
// and views, and the latitude/longitude rectangle of a view area. A renderer: plain contracts and
// a working rectangle.
using System;

namespace Lantedor.Mapping.Interface
{
    public partial interface IMapEngine
    {
        /// <summary>Pixel of the coordinate in the engine's view; null when it cannot be placed.</summary>
        System.Windows.Point? CoordinateToPixel(Lantedor.Geometry.Coordinate coordinate);
    }

    public partial interface IMapObjectView
    {
    }

    public partial interface IMapVisualObject
    {
    }

    [Serializable]
    public partial struct LatLngRectangle
    {
        public LatLngRectangle(double north, double west, double south, double east)
        {
            North = north;
            West = west;
            South = south;
            East = east;
        }

        public static readonly LatLngRectangle Earth = new LatLngRectangle(90, -180, -90, 180);

        public Lantedor.Geometry.Coordinate TopLeft
        {
            get { return new Lantedor.Geometry.Coordinate(North, West); }
        }

        public Lantedor.Geometry.Coordinate BottomRight
        {
            get { return new Lantedor.Geometry.Coordinate(South, East); }
        }

        public double North { get; set; }

        public double West { get; set; }

        public double South { get; set; }

        public double East { get; set; }

        public bool Contains(double latitude, double longitude)
        {
            return latitude <= North && latitude >= South && longitude >= West && longitude <= East;
        }
    }
}

namespace Lantedor.Mapping.Interface.Layers
{
    public partial interface IMapLayer
    {
    }
}
