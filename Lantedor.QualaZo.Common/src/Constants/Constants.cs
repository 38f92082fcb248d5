using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Common.Constants
{
    /// <summary>
    /// Class that stores constants of LPC and CPC
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Key of the generic SQL connection string.
        /// </summary>
        public const string ConnectionStringGeneric = "Database.SQL2005.ConnectionStringGeneric";

        /// <summary>
        /// Factor converting degrees to radians.
        /// </summary>
        public const double DegreeToRadian = 0.0174533;

        /// <summary>
        /// Maximum length of a plate number.
        /// </summary>
        public const int MaximumPlateLength = 11;

        /// <summary>
        /// Maximum length of a plate state.
        /// </summary>
        public const int MaximumStateLength = 10;

        /// <summary>
        /// Extension of the offload files.
        /// </summary>
        public const string OffloadFileExtension = ".offload";

        /// <summary>
        /// Name of the offload folder.
        /// </summary>
        public const string OffloadFolderName = "Offload";

        /// <summary>
        /// Extension of the temporary offload files.
        /// </summary>
        public const string OffloadTemporaryFileExtension = ".new.tmp";

        /// <summary>
        /// Pi divided by 2.
        /// </summary>
        public const double PiOver2 = 1.5708;

        /// <summary>
        /// Pi multiplied by 2.
        /// </summary>
        public const double PiTimes2 = 6.28319;

        /// <summary>
        /// Default connection port of a plate reader.
        /// </summary>
        public const int PlateReaderDefaultConnectionPort = 4545;

        /// <summary>
        /// Factor converting radians to degrees.
        /// </summary>
        public const double RadianToDegree = 57.2958;

        /// <summary>
        /// Stores the unit version info.
        /// </summary>
        public static class PatrollerVersion
        {
            /// <summary>
            /// Current .NET assembly version (.NET Framework).
            /// </summary>
            public static readonly string AssemblyVersion = Assembly.GetEntryAssembly() == null ? "0.0.0.0" : Assembly.GetEntryAssembly().GetName().Version.ToString();

            /// <summary>
            /// file version
            /// </summary>
            public static readonly string FileVersion = Assembly.GetEntryAssembly() == null ? "0.0.0.0" : FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion;
        }

        /// <summary>
        /// License plate reader constants
        /// </summary>
        public static class LicensePlateConstants
        {
            /// <summary>
            /// Contains the field names for HNR data.
            /// </summary>
            public static class CustomFields
            {
                /// <summary>
                /// Confirm if precise gnss data is available
                /// 正確な GNSS データが使用可能か確認する
                /// </summary>
                public const string IsPreciseGnssAgentLocationAvailable = "Is PreciseGnssAgentLocation Available";

                /// <summary>
                /// Car offset key 自動車オフセットキー
                /// </summary>
                public const string CarOffsetKey = "CarOffset";

                /// <summary>
                /// Plate offset key ナンバープレート オフセットキー
                /// </summary>
                public const string PlateOffsetKey = "PlateOffset";

                /// <summary>
                /// Car lateral distance key
                /// </summary>
                public const string CarLateralDistanceKey = "CarLateralDistance";

                /// <summary>
                /// State name key ステート名のキー
                /// </summary>
                public const string StateNameKey = "State Name";

                /// <summary>
                /// Vehicle Color key 自動車 カラー キー
                /// </summary>
                public const string VehicleColorKey = "Vehicle Color";

                /// <summary>
                /// Vehicle type key 車両・タイプ・キー
                /// </summary>
                public const string VehicleTypeKey = "Vehicle Type";

                /// <summary>
                /// Lpr2 Exposure key Lpr2 Exposure キー
                /// </summary>
                public const string Lpr2ExposureKey = "Sensor2 Exposure";

                /// <summary>
                /// Lpr Exposure key 露出キー
                /// </summary>
                public const string LprExposureKey = "Lpr Exposure";

                /// <summary>
                /// Context Exposure Key コンテキストの露光キー
                /// </summary>
                public const string ContextExposureKey = "Context Exposure";

                #region Gnss key names in metadata

                /// <summary>
                /// Timestamp of the position data
                /// </summary>
                public const string GnssTimeStamp = "Position Timestamp"; // 位置データのタイムスタンプ

                /// Gnss fix status.
                public const string GnssGpsFix = "Position Gps Fix"; // GNSS 修正ステータス。

                /// <summary>
                /// Number of satellites used to get a fix.
                /// </summary>
                public const string GnssNumberSatellites = "Position Number of Satellites";

                /// <summary>
                /// Time Dilution Of Precision.
                /// </summary>
                public const string GnssTimeDop = "Time Dop";

                /// <summary>
                /// Dilution Of Precision, Vertical.
                ///
                /// Vertical DOP
                /// </summary>
                public const string GnssVerticalDop = "Vertical Dop"; // Dilution Of Precision (垂直方向の精度劣化)
                /// <summary>
                /// Dilution Of Precision, Horizontal.
                ///
                /// Horizontal DOP
                /// </summary>
                public const string GnssHorizontalDop = "Horizontal Dop";  // DOP, 水平

                /// <summary>
                /// Easting Dilution Of Precision
                /// </summary>
                public const string GnssEastingDop = "Easting Dop";

                /// <summary>
                /// Northing Dilution Of Precision
                /// </summary>
                public const string GnssNorthingDop = "Northing Dop";

                /// <summary>
                /// Dilution Of Precision, Positional (3D).
                ///
                /// This is the 3D error cube, sqrt(HDOP**2+VDOP**2)
                /// 位置の (3D) 精度低下。
                /// これは 3D エラー キューブであり、sqrt(HDOP**2+VDOP**2) です。
                /// </summary>
                public const string GnssPositionDop = "Position Dop";

                /// <summary>
                /// Dilution Of Precision, Geometric (4D)
                /// This would be the error sphere
                /// Geometric DOP
                /// ジオメトリックDOP（精度の幾何方向の精査）
                /// </summary>
                public const string GnssGeometricDop = "Geometric Dop";

                /// <summary>
                /// Latitude in degrees.
                /// 緯度（度）
                /// </summary>
                public const string GnssLatitude = "Position Latitude";

                /// <summary>
                /// Longitude in degrees.
                /// 経度(度単位)
                /// </summary>
                public const string GnssLongitude = "Position Longitude";

                /// <summary>
                /// Height over ellipsoid in meters.  Http://en.wikipedia.org/wiki/World_Geodetic_System
                /// 楕円体上の高さ（メートル）。http://en.wikipedia.org/wiki/World_Geodetic_System
                /// </summary>
                public const string GnssHeightEllipsoid = "Position Height Ellipsoid";

                /// <summary>
                /// Sea level height in meters.
                /// 海抜（メートル）
                /// </summary>
                public const string GnssHeightSeaLevel = "Position Height Sea Level";

                /// <summary>
                /// Speed over ground in meters/second.
                /// </summary>
                public const string GnssGroundSpeed = "Position Ground Speed";

                /// <summary>
                /// Compass direction of vehicle in map degrees, towards top of map = 0 degrees, clockwise.
                /// 地図の度数で車両の方向を計測し、地図の上部を0度とし、時計回りが正。
                /// </summary>
                public const string GnssMotionHeadingMapDegree = "Position Motion Heading MapDegree";

                /// <summary>
                /// Compass direction of vehicle in map degrees, towards top of map = 0 degrees, clockwise.  Empty if not known.
                /// 地図上の車両のコンパス方向を度数で表し、地図上部を0度として時計回りにする。不明な場合は空欄。
                /// </summary>
                public const string GnssVehicleHeadingMapDegree = "Position Vehicle Heading MapDegree";

                /// <summary>
                /// Odometer from offline data (starts at zero each shift).
                /// </summary>
                public const string GnssOdometerDistance = "Position Odometer Distance";

                /// <summary>
                /// Direction in which the vehicle is travelling.
                /// </summary>
                public const string GnssVehicleStateDirection = "Position Vehicle State Direction";

                /// <summary>
                /// Mobility of the patroller.
                /// </summary>
                public const string GnssVehicleStateMobility = "Position Vehicle State Mobility";

                /// <summary>
                /// Ignition status of the patroller.
                /// </summary>
                public const string GnssVehicleStateIgnition = "Position Vehicle State Ignition";

                /// <summary>
                /// Navigation state of the position.
                /// </summary>
                public const string GnssNavState = "Position Navgiation State";

                /// <summary>
                /// A list of HNR field names.
                /// </summary>
                public static List<string> HnrGnssFieldNames = new List<string>()
        {
            GnssTimeStamp,
            GnssLatitude,
            GnssLongitude,
            GnssHeightEllipsoid,
            GnssHeightSeaLevel,
            GnssGroundSpeed,
            GnssMotionHeadingMapDegree,
            GnssVehicleHeadingMapDegree,
            GnssOdometerDistance,
            GnssVehicleStateDirection,
            GnssVehicleStateMobility,
            GnssVehicleStateIgnition,
            GnssGpsFix,
            GnssNumberSatellites,
            GnssNavState,
            GnssGeometricDop,
            GnssPositionDop,
            GnssTimeDop,
            GnssVerticalDop,
            GnssHorizontalDop,
            GnssNorthingDop,
            GnssEastingDop,
        };
                #endregion Gnss key names in metadata
                /// <summary>
                /// List of plate offset field names.
                /// </summary>
                public static List<string> PlateOffsetFieldNames = new List<string>()
        {
            CarOffsetKey,
            PlateOffsetKey,
            CarLateralDistanceKey
        };
            }
        }
    }
}
