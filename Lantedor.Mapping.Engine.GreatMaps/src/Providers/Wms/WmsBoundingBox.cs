/*
 * Holds fixed corner coordinates of a layer's projected extent, as read from a capabilities
 * BoundingBox element, plus a spatial reference name that can still be changed after construction.
 */
namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
	public sealed class WmsBoundingBox
	{
		public double MinX { get; }
		public double MinY { get; }
		public double MaxX { get; }
		public double MaxY { get; }
		public string SpatialReference { get; set; }

		public WmsBoundingBox(double minX, double minY, double maxX, double maxY, string spatialReference)
		{
			MinX = minX;
			MinY = minY;
			MaxX = maxX;
			MaxY = maxY;
			SpatialReference = spatialReference;
		}
	}
}
