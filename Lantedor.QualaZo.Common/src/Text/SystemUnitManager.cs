using System;
using System.Globalization;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Text;

/// <summary>
/// Manage all the system unit and understands the conversion between them.
/// </summary>
public static class SystemUnitManager
{
	#region Constants

	//Conversion factor
	public const double KmhToMph = 0.6214;    //From Kmh to Mph
	/// <summary>
	/// Both factors are rounded, so 100 m gives 328.1 ft and 100 km/h gives 62.14 MPH.
	/// </summary>
	public const double MetersToFeet = 3.281;    //From Meters to Feet

	//Unit display
	public const string ImperialDistanceShortUnit = "ft";
	public const string ImperialSpeedShortUnit = "MPH";
	public const string MetricDistanceShortUnit = "m";
	public const string MetricSpeedShortUnit = "km/h";

	#endregion //Constants

	#region Methods

	/// <summary>
	/// Convert the provided distance (in meters) to the corresponding imperial or metric value.
	/// </summary>
	/// <param name="distanceInMeters"></param>
	/// <param name="systemUnit"></param>
	/// <returns></returns>
	public static double ConvertDistanceToSystemUnit(double distanceInMeters, SystemUnitType systemUnit)
	{
		// Distances are held in meters; Metric returns the value as it is.
		switch (systemUnit)
		{
			case SystemUnitType.Metric:
				return distanceInMeters;
			case SystemUnitType.Imperial:
				return distanceInMeters * MetersToFeet;
			default:
				// Any other enum value throws rather than returning an unconverted number.
				throw new NotImplementedException(string.Format("No implementation has been provided to the specified system unit: {0}", systemUnit));
		}
	}

	/// <summary>
	/// Convert the provided speed (in Kmph) to the corresponding imperial or metric value.
	/// </summary>
	/// <param name="speedInKmph"></param>
	/// <param name="systemUnit"></param>
	/// <returns></returns>
	public static double ConvertSpeedToSystemUnit(double speedInKmph, SystemUnitType systemUnit)
	{
		// Speeds are held in km/h; Metric returns the value as it is.
		switch (systemUnit)
		{
			case SystemUnitType.Metric:
				return speedInKmph;
			case SystemUnitType.Imperial:
				return speedInKmph * KmhToMph;
			default:
				throw new NotImplementedException(string.Format("No implementation has been provided to the specified system unit: {0}", systemUnit));
		}
	}

	/// <summary>
	/// Return the distance unit corresponding to the provided system unit type.
	/// </summary>
	/// <param name="systemUnit"></param>
	/// <returns></returns>
	public static string GetDistanceUnit(SystemUnitType systemUnit)
	{
		// Unit labels must follow the same cases as the conversion methods so a value and its
		// label stay matched.
		switch (systemUnit)
		{
			case SystemUnitType.Metric:
				return MetricDistanceShortUnit;
			case SystemUnitType.Imperial:
				return ImperialDistanceShortUnit;
			default:
				throw new NotImplementedException(string.Format("No implementation has been provided to the specified system unit: {0}", systemUnit));
		}
	}

	/// <summary>
	/// Return the speed unit corresponding to the provided system unit type.
	/// </summary>
	/// <param name="systemUnit"></param>
	/// <returns></returns>
	public static string GetSpeedUnit(SystemUnitType systemUnit)
	{
		switch (systemUnit)
		{
			case SystemUnitType.Metric:
				return MetricSpeedShortUnit;
			case SystemUnitType.Imperial:
				return ImperialSpeedShortUnit;
			default:
				throw new NotImplementedException(string.Format("No implementation has been provided to the specified system unit: {0}", systemUnit));
		}
	}

	/// <summary>
	/// Print the provided distance (in meter) as converted to imperial or metric.
	/// </summary>
	/// <param name="distanceInMeters">The value to convert</param>
	/// <param name="systemUnit">The unit into which to convert the value</param>
    /// <param name="includeUnit">True if unit appended to value</param>
	/// <returns></returns>
	public static string PrintDistance(double distanceInMeters, SystemUnitType systemUnit, bool includeUnit)
	{
		var convertedDistance = ConvertDistanceToSystemUnit(distanceInMeters, systemUnit);
		// One decimal with invariant culture keeps "." as the separator on every locale, so 12.34
		// m becomes "12.3" or "40.5" in feet.
		var distance = convertedDistance.ToString("F1", CultureInfo.InvariantCulture);
		var unit = GetDistanceUnit(systemUnit);
		// With the unit a space comes before it, giving "12.3 m".
		return includeUnit ? string.Format("{0} {1}", distance, unit) : distance;
	}

	/// <summary>
	/// Print the provided speed (in Kmh) as converted to imperial or metric.
	/// </summary>
	/// <param name="speedInKmph">The value to convert</param>
	/// <param name="systemUnit">The unit into which to convert the value</param>
    /// <param name="includeUnit">True if unit appended to value</param>
	/// <returns></returns>
	public static string PrintSpeed(double speedInKmph, SystemUnitType systemUnit, bool includeUnit)
	{
		var convertedSpeed = ConvertSpeedToSystemUnit(speedInKmph, systemUnit);
		// 50 km/h in Imperial becomes 31.07, printed as "31.1".
		var speed = convertedSpeed.ToString("F1", CultureInfo.InvariantCulture);
		var unit = GetSpeedUnit(systemUnit);
		return includeUnit ? string.Format("{0} {1}", speed, unit) : speed;
	}

	#endregion //Methods
}
