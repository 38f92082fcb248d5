/*
 * Holds settable longitude and latitude limits of a layer, filled from the four child elements of
 * EX_GeographicBoundingBox; the constructor takes them in west, east, south, north order.
 */
namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
	public sealed class WmsGeoBoundingBox
	{
		public double WestBoundLongitude { get; set; }
		public double EastBoundLongitude { get; set; }
		public double SouthBoundLatitude { get; set; }
		public double NorthBoundLatitude { get; set; }

		public WmsGeoBoundingBox(double westLong, double eastLong, double southLat, double northLat)
		{
			WestBoundLongitude = westLong;
			EastBoundLongitude = eastLong;
			SouthBoundLatitude = southLat;
			NorthBoundLatitude = northLat;
		}
	}
}
