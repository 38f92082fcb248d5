// Stand-in for the maker's Lantedor.Mapping route layer: the layer that draws the route driven so
// far, and its calculation settings.
using Lantedor.Geolocation;
using Lantedor.Mapping.Controls;
using Lantedor.Mapping.Interface.Layers;

namespace Lantedor.Mapping.Layers
{
    public class RouteLayer : MapVisualsLayer, IRouteLayer
    {
        public int MaximumSegmentsCount { get; set; }

        public IRouteCalculationOption CalculationOption { get; private set; }

        public void SetCalculationOption(IRouteCalculationOption option)
        {
            CalculationOption = option;
        }

        public Position CurrentPosition { get; private set; }

        public void SetCurrentPosition(Position position)
        {
            CurrentPosition = position;
        }
    }

    public class RouteCalculationOption : IRouteCalculationOption
    {
        public RouteCalculationOption(int showRouteSegmentsCount, double minimumSnappingAngle, double routePositionsThreshold)
        {
            ShowRouteSegmentsCount = showRouteSegmentsCount;
            MinimumSnappingAngle = minimumSnappingAngle;
            RoutePositionsThreshold = routePositionsThreshold;
        }

        public int ShowRouteSegmentsCount { get; }

        public double MinimumSnappingAngle { get; }

        public double RoutePositionsThreshold { get; }
    }
}
