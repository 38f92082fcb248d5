/*
 * Holds one position report from the GNSS navigation agent and converts it to and from a flat
 * string dictionary of custom fields. ToCustomFields writes every property under a fixed key, and
 * GetFromLicensePlateCustomFields reads the same keys back through the private Get* helpers. Each
 * helper turns a missing or unparseable entry into the default of its type instead of failing.
 * Both directions use the invariant culture and the shared TimeStampFormat, so a dictionary
 * produced by one reads back through the other. The key strings, spelling included, must stay
 * identical in both methods for a value to survive the round trip.
 */
using Lantedor.QualaZo.Common.Entities.Navigation;
using Lantedor.Outsourcing.UI.PaboLibrary.General;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Represents a GNSS position fetches by the GNSS Navigation agent
    /// </summary>
    public class PreciseGnssAgentLocation
    {
        /// <summary>
        /// Round-trip date format shared by ToCustomFields and GetDateTime; parsing is exact, so a
        /// timestamp written in any other format reads back as the default DateTime.
        /// </summary>
        private const string TimeStampFormat = "O";

        /// <summary>
        /// DoP coefficients for the Navigation Agent GNSS position
        /// </summary>
        public NavDoP DoP { get; set; }

        /// <summary>
        /// GNSS Fix Quality
        /// </summary>
        public FixQuality GpsFixQuality { get; set; }

        /// <summary>
        /// Ground Speed in m/s
        /// </summary>
        public double GroundSpeed { get; set; }

        /// <summary>
        /// Height in WGS84 ellipsoid frame (m)
        /// </summary>
        public double HeightEllipsoid { get; set; }

        /// <summary>
        /// Height in sea level frame (m)
        /// </summary>
        public double HeightSeaLevel { get; set; }

        /// <summary>
        /// Decimal based coordinates
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Decimal based coordinates
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Angle of movement in map degree not considering the heading of the vehicle.
        /// </summary>
        public double MotionHeadingMapDegree { get; set; }

        /// <summary>
        /// Navigation state indicating state of resources used to enhance the vehicle's position reliability.
        /// </summary>
        public NavigationState NavState { get; set; }

        /// <summary>
        /// Number of GPS satellites detected.
        /// </summary>
        public int NumberSatellites { get; set; }

        /// <summary>
        /// Odometer distance in meters
        /// </summary>
        public double OdometerDistance { get; set; }

        /// <summary>
        /// Time stamp of GPS position when it was transmitted.<br/>
        /// UTC is used for the timestamp.
        /// </summary>
        public DateTime TimestampUTC { get; set; }

        /// <summary>
        /// Vehicle heading in map degree
        /// </summary>
        public double VehicleHeadingMapDegree { get; set; }

        /// <summary>
        /// External gear state direction.
        /// </summary>
        public Direction VehicleStateDirection { get; set; }

        /// <summary>
        /// External indication of vehicle ignition.
        /// </summary>
        public bool VehicleStateIgnition { get; set; }

        /// <summary>
        /// External indication of vehicle mobility.
        /// </summary>
        public bool VehicleStateMobility { get; set; }

        /// <summary>
        /// Builds a new <see cref="PreciseGnssAgentLocation" /> from navigation agent parameters.
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="heightEllipsoid"></param>
        /// <param name="heightSeaLevel"></param>
        /// <param name="groundSpeed"></param>
        /// <param name="motionHeadingMapDegree"></param>
        /// <param name="vehicleHeadingMapDegree"></param>
        /// <param name="odometerDistance"></param>
        /// <param name="vehicleStateDirection"></param>
        /// <param name="vehicleStateMobility"></param>
        /// <param name="vehicleStateIgnition"></param>
        /// <param name="gpsFixQuality"></param>
        /// <param name="numberSatellites"></param>
        /// <param name="navState"></param>
        /// <param name="doP"></param>
        public PreciseGnssAgentLocation(DateTime timeStamp, double latitude, double longitude,
            double heightEllipsoid, double heightSeaLevel, double groundSpeed,
            double motionHeadingMapDegree, double vehicleHeadingMapDegree, double odometerDistance,
            Direction vehicleStateDirection, bool vehicleStateMobility, bool vehicleStateIgnition,
            FixQuality gpsFixQuality, int numberSatellites, NavigationState navState, NavDoP doP)
        {
            // Values are stored as passed: timeStamp keeps whatever DateTimeKind it has, since no
            // UTC conversion happens here, unlike in the dictionary reader.
            TimestampUTC = timeStamp;
            Latitude = latitude;
            Longitude = longitude;
            HeightEllipsoid = heightEllipsoid;
            HeightSeaLevel = heightSeaLevel;
            GroundSpeed = groundSpeed;
            MotionHeadingMapDegree = motionHeadingMapDegree;
            VehicleHeadingMapDegree = vehicleHeadingMapDegree;
            OdometerDistance = odometerDistance;
            VehicleStateDirection = vehicleStateDirection;
            VehicleStateMobility = vehicleStateMobility;
            VehicleStateIgnition = vehicleStateIgnition;
            GpsFixQuality = gpsFixQuality;
            NumberSatellites = numberSatellites;
            NavState = navState;
            DoP = doP;
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public PreciseGnssAgentLocation()
        {
        }

        /// <summary>
        /// Returns null only for a null or empty dictionary. Any other dictionary yields an
        /// instance even if none of the expected keys is present, in which case every property
        /// holds its type default and the DoP values are all zero.
        /// </summary>
        public static PreciseGnssAgentLocation GetFromLicensePlateCustomFields(Dictionary<string, string> customFields)
        {
            if (customFields == null || customFields.Count == 0)
            {
                return null;
            }

            // Each property reads its own key independently, so a partly filled dictionary gives a
            // partly filled object. For example, with only "Position Latitude" = "45.5" present,
            // Latitude is 45.5 while Longitude is 0, both booleans are false and TimestampUTC is
            // DateTime.MinValue. The "Is PreciseGnssAgentLocation Available" key written by
            // ToCustomFields is not consulted here.
            return new PreciseGnssAgentLocation()
            {
                Longitude = GetDouble(customFields, "Position Longitude"),
                Latitude = GetDouble(customFields, "Position Latitude"),
                HeightEllipsoid = GetDouble(customFields, "Position Height Ellipsoid"),
                HeightSeaLevel = GetDouble(customFields, "Position Height Sea Level"),
                GroundSpeed = GetDouble(customFields, "Position Ground Speed"),
                MotionHeadingMapDegree = GetDouble(customFields, "Position Motion Heading MapDegree"),
                VehicleHeadingMapDegree = GetDouble(customFields, "Position Vehicle Heading MapDegree"),
                OdometerDistance = GetDouble(customFields, "Position Odometer Distance"),
                VehicleStateDirection = GetEnum<Direction>(customFields, "Position Vehicle State Direction"),
                VehicleStateMobility = GetBool(customFields, "Position Vehicle State Mobility"),
                VehicleStateIgnition = GetBool(customFields, "Position Vehicle State Ignition"),
                GpsFixQuality = GetEnum<FixQuality>(customFields, "Position Gps Fix"),
                NumberSatellites = GetInt(customFields, "Position Number of Satellites"),
                NavState = GetEnum<NavigationState>(customFields, "Position Navgiation State"),
                TimestampUTC = GetDateTime(customFields, "Position Timestamp"),
                DoP = new NavDoP
                {
                    GeometricDop = GetDouble(customFields, "Geometric Dop"),
                    PositionDop = GetDouble(customFields, "Position Dop"),
                    TimeDop = GetDouble(customFields, "Time Dop"),
                    EastingDop = GetDouble(customFields, "Easting Dop"),
                    HorizontalDop = GetDouble(customFields, "Horizontal Dop"),
                    NorthingDop = GetDouble(customFields, "Northing Dop"),
                    VerticalDop = GetDouble(customFields, "Vertical Dop")
                }
            };
        }

        /// <summary>
        /// Serialises every property to a new dictionary under the keys
        /// GetFromLicensePlateCustomFields reads, plus an "Is PreciseGnssAgentLocation Available"
        /// entry set to "True"; seven of the entries are read from DoP.
        /// </summary>
        public Dictionary<string, string> ToCustomFields()
        {
            var cultureInfo = CultureInfo.InvariantCulture;
            // Numbers use the invariant culture, so the decimal separator is a dot on any machine;
            // e.g. a latitude of 45.5 becomes "45.5". Enums are written through ToString(), the
            // two vehicle-state booleans as "1" or "0", and the timestamp in round-trip format.
            // Readers look entries up by name, so their order carries no meaning.
            return new Dictionary<string, string>()
            {
                { "Is PreciseGnssAgentLocation Available", true.ToString(cultureInfo) },
                { "Position Longitude", Longitude.ToString(CultureInfo.InvariantCulture) },
                { "Position Latitude", Latitude.ToString(cultureInfo) },
                { "Position Height Ellipsoid", HeightEllipsoid.ToString(cultureInfo) },
                { "Position Height Sea Level", HeightSeaLevel.ToString(cultureInfo) },
                { "Position Ground Speed", GroundSpeed.ToString(cultureInfo) },
                { "Position Motion Heading MapDegree", MotionHeadingMapDegree.ToString(cultureInfo) },
                { "Position Vehicle Heading MapDegree", VehicleHeadingMapDegree.ToString(cultureInfo) },
                { "Position Odometer Distance", OdometerDistance.ToString(cultureInfo) },
                { "Position Vehicle State Direction", VehicleStateDirection.ToString() },
                { "Position Vehicle State Mobility", VehicleStateMobility ? "1" : "0"},
                { "Position Vehicle State Ignition", VehicleStateIgnition ? "1" : "0"},
                { "Position Gps Fix", GpsFixQuality.ToString() },
                { "Position Number of Satellites", NumberSatellites.ToString(cultureInfo) },
                { "Position Navgiation State", NavState.ToString() },
                { "Position Timestamp", TimestampUTC.ToString(TimeStampFormat, cultureInfo) },
                { "Geometric Dop", DoP.GeometricDop.ToString(cultureInfo) },
                { "Position Dop", DoP.PositionDop.ToString(cultureInfo) },
                { "Time Dop", DoP.TimeDop.ToString(cultureInfo) },
                { "Vertical Dop", DoP.VerticalDop.ToString(cultureInfo) },
                { "Horizontal Dop", DoP.HorizontalDop.ToString(cultureInfo) },
                { "Northing Dop", DoP.NorthingDop.ToString(cultureInfo) },
                { "Easting Dop", DoP.EastingDop.ToString(cultureInfo) }
            };
        }

        /// <summary>
        /// Accepts either a boolean word, matched by bool.TryParse without regard to case ("True",
        /// "false"), or an integer where any non-zero value means true: "1" gives true, "0" false,
        /// "-3" true. This lets the "1"/"0" written by ToCustomFields read back; a missing key or
        /// other text gives false.
        /// </summary>
        private static bool GetBool(IReadOnlyDictionary<string, string> customFields, string name)
        {
            if (customFields.TryGetValue(name, out var customValue))
            {
                if (bool.TryParse(customValue, out var result))
                {
                    return result;
                }

                if (int.TryParse(customValue, out var nbr))
                {
                    return nbr != 0;
                }
            }

            return default(bool);
        }

        /// <summary>
        /// Parses only the exact round-trip format. A value ending in "Z" comes back as Utc and is
        /// kept. One carrying an offset such as "+02:00" comes back as Local, and ToUniversalTime
        /// shifts it to the same instant in UTC. One with neither is Unspecified and is only
        /// labelled Utc, with its clock value unchanged. A missing or unparseable entry gives
        /// DateTime.MinValue.
        /// </summary>
        private static DateTime GetDateTime(IReadOnlyDictionary<string, string> customFields, string name)
        {
            if (customFields.TryGetValue(name, out var customValue) && DateTime.TryParseExact(customValue, TimeStampFormat, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
            {
                return result.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(result, DateTimeKind.Utc) : result.ToUniversalTime();
            }

            return default(DateTime);
        }

        /// <summary>
        /// NumberStyles.Any with the invariant culture accepts signs, exponents and a dot decimal
        /// separator, so "-0.6372" and "1E3" both parse, while a comma is read as a thousands
        /// separator. A missing or unparseable entry returns 0, which the caller cannot tell apart
        /// from a stored zero.
        /// </summary>
        private static double GetDouble(IReadOnlyDictionary<string, string> customFields, string name)
        {
            if (customFields.TryGetValue(name, out var customValue) && double.TryParse(customValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return default(double);
        }

        /// <summary>
        /// Matches enum names without regard to case, as written by ToCustomFields; Enum.TryParse
        /// also accepts a numeric string. Missing or unrecognised text gives default(T), the value
        /// 0 of T.
        /// </summary>
        private static T GetEnum<T>(IReadOnlyDictionary<string, string> customFields, string name) where T : struct
        {
            if (customFields.TryGetValue(name, out var customValue) && Enum.TryParse<T>(customValue, true, out var result))
            {
                return result;
            }

            return default(T);
        }

        /// <summary>
        /// Uses the same invariant NumberStyles.Any parsing as GetDouble, but the result must fit
        /// an int; a value with a non-zero fraction or out of range, or an absent key, gives 0.
        /// </summary>
        private static int GetInt(IReadOnlyDictionary<string, string> customFields, string name)
        {
            if (customFields.TryGetValue(name, out var customValue) && int.TryParse(customValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return default(int);
        }
    }
}
