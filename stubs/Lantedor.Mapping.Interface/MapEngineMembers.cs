// Stand-in for the maker's Lantedor.Mapping.Interface: the members of a map engine and of its
// layers that the map control and the Patroller's map screens call (the engines of parts 020/021
// implement them), the layer visibility modes, and the route calculation settings.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public partial interface IMapEngine
    {
        event EventHandler Ready;

        event EventHandler ViewChanged;

        event EventHandler<HandledEventArgs> MouseDown;

        event EventHandler<MapMouseEventArgs> MouseUp;

        int MinAngleToRotateMap { get; set; }

        bool SnapMapRotationTo90Degrees { get; set; }

        Coordinate PixelToCoordinate(Point pixel);

        LatLngRectangle GetViewArea(bool withProjectionCorrection);

        void SetCenter(Coordinate coordinate);

        void SetZoomLevel(double level);

        ImageSource DrawToImage();
    }
}

namespace Lantedor.Mapping.Interface.Layers
{
    public enum LayerVisibilityMode
    {
        Visible,
        Hidden,
        LayerSwitch
    }

    public partial interface IMapLayer
    {
        Guid Id { get; set; }

        void Initialize(IMapEngine mapEngine);

        void Render();

        void Clear();
    }

    public interface IVehicleLayer : IMapLayer
    {
    }

    /// <summary>The settings that decide how driven positions become route segments.</summary>
    public interface IRouteCalculationOption
    {
    }

    public interface IRouteLayer : IMapLayer
    {
        int MaximumSegmentsCount { get; set; }

        void SetCalculationOption(IRouteCalculationOption option);

        /// <summary>The vehicle's newest position, the end of the route driven so far.</summary>
        void SetCurrentPosition(Lantedor.Geolocation.Position position);
    }
}
