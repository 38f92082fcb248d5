// Stand-in for the maker's Lantedor.Mapping route layer, the layer that draws the route driven so
// far, and its calculation settings: here the layer takes the settings and positions and draws
// nothing.
using Lantedor.Geolocation;
using Lantedor.Mapping.Controls;
using Lantedor.Mapping.Interface.Layers;

namespace Lantedor.Mapping.Layers
{
    public class RouteLayer : MapVisualsLayer, IRouteLayer
    {
        public int MaximumSegmentsCount { get; set; }

        public void SetCalculationOption(IRouteCalculationOption option)
        {
        }

        public void SetCurrentPosition(Position position)
        {
        }
    }

    public class RouteCalculationOption : IRouteCalculationOption
    {
        public RouteCalculationOption(int showRouteSegmentsCount, double minimumSnappingAngle, double routePositionsThreshold)
        {
        }
    }
}
