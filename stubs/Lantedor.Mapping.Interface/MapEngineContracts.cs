// Stand-in for the maker's Lantedor.Mapping.Interface contracts of a pluggable map engine: the
// engine's option, feature and provider interfaces, the plug-in attribute, the view-state enums,
// the event arguments the engine raises, the geo-reference of a non-geographic map and the map
// service keys. A map engine is a renderer: plain contracts, with a working geo-reference matrix.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Lantedor.Mapping.Interface
{
    public enum MappingType
    {
        None,
        CalveRix,
        Google,
        Bing,
        BingSatellite,
        ArcGIS,
        Connect
    }

    /// <summary>Marks a map plug-in type with the mapping type it serves.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class MappingTypeAttribute : Attribute
    {
        public MappingTypeAttribute(MappingType type, string guid, string name)
        {
            Type = type;
            Guid = new Guid(guid);
            Name = name;
        }

        public MappingType Type { get; private set; }

        public Guid Guid { get; private set; }

        public string Name { get; private set; }
    }

    public interface IMapEngineFeaturesSet
    {
        bool SupportsDataCaching { get; }
    }

    public interface IMapEngineOptions
    {
        void LoadOptions(byte[] data);

        void Clear();
    }

    public interface IMapProvider
    {
    }

    public interface IMapInformation
    {
    }

    public interface IMapProviderSupport
    {
        void SetProvider(Guid providerId);

        void SetProvider(IMapProvider provider);

        bool TestLicenseKey(string license);
    }

    public enum SegmentVisibility
    {
        None,
        Partial,
        Full
    }

    public enum MapMode
    {
        Unknown
    }

    public enum MapStyle
    {
        Map
    }

    /// <summary>Keys of the online map services. None is shipped: a key is set by the host.</summary>
    public static class MapKeys
    {
        public static string BingKey { get; set; } = string.Empty;
    }

    /// <summary>
    /// Binds the logical (world) plane of a non-geographic map to its projected coordinates with
    /// an affine transform (logical point * Transformation = projected point).
    /// </summary>
    [Serializable]
    public class GeoReference
    {
        public Matrix Transformation { get; set; } = Matrix.Identity;

        public bool IsValid
        {
            get { return Transformation.HasInverse; }
        }

        public Matrix GetTransformationMatrix()
        {
            return Transformation;
        }
    }

    public class ModeNotAvailableEventArgs : EventArgs
    {
    }

    public class PanningEventArgs : EventArgs
    {
        public PanningEventArgs(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point StartPoint { get; private set; }

        public Point EndPoint { get; private set; }
    }

    public class PanningProgressEventArgs : EventArgs
    {
        public PanningProgressEventArgs(Point startPoint, Point delta)
        {
            StartPoint = startPoint;
            Delta = delta;
        }

        public Point StartPoint { get; private set; }

        public Point Delta { get; private set; }
    }

    public class MapMouseEventArgs : EventArgs
    {
        public MapMouseEventArgs(double latitude, double longitude, string information, MouseButton button)
        {
            Latitude = latitude;
            Longitude = longitude;
            Information = information;
            Button = button;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public string Information { get; private set; }

        public MouseButton Button { get; private set; }
    }

    public class CenterPointChangedEventArgs : EventArgs
    {
        public CenterPointChangedEventArgs(Point delta, double zoomDelta)
        {
            Delta = delta;
            ZoomDelta = zoomDelta;
        }

        public Point Delta { get; private set; }

        public double ZoomDelta { get; private set; }
    }

    public class RotationEventArgs : EventArgs
    {
        public RotationEventArgs(double delta, double heading)
        {
            Delta = delta;
            Heading = heading;
        }

        public double Delta { get; private set; }

        public double Heading { get; private set; }
    }
}

namespace Lantedor.Mapping.Interface.Utils
{
    public static class Utilities
    {
        /// <summary>True when some part of the segment p1-p2 lies inside the rectangle.</summary>
        public static bool SegmentIntersectRectangle(Rect rect, Point p1, Point p2)
        {
            if (rect.IsEmpty)
            {
                return false;
            }
            if (rect.Contains(p1) || rect.Contains(p2))
            {
                return true;
            }
            var topLeft = rect.TopLeft;
            var topRight = rect.TopRight;
            var bottomLeft = rect.BottomLeft;
            var bottomRight = rect.BottomRight;
            return SegmentsIntersect(p1, p2, topLeft, topRight)
                || SegmentsIntersect(p1, p2, topRight, bottomRight)
                || SegmentsIntersect(p1, p2, bottomRight, bottomLeft)
                || SegmentsIntersect(p1, p2, bottomLeft, topLeft);
        }

        private static bool SegmentsIntersect(Point a, Point b, Point c, Point d)
        {
            var d1 = Cross(c, d, a);
            var d2 = Cross(c, d, b);
            var d3 = Cross(a, b, c);
            var d4 = Cross(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return true;
            }
            return (d1 == 0 && OnSegment(c, d, a)) || (d2 == 0 && OnSegment(c, d, b))
                || (d3 == 0 && OnSegment(a, b, c)) || (d4 == 0 && OnSegment(a, b, d));
        }

        private static double Cross(Point origin, Point end, Point p)
        {
            return (end.X - origin.X) * (p.Y - origin.Y) - (end.Y - origin.Y) * (p.X - origin.X);
        }

        private static bool OnSegment(Point a, Point b, Point p)
        {
            return Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X)
                && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);
        }
    }
}
