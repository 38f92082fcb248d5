using DataSet = Lantedor.QualaZo.Data.DataSet;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// Class that does the translation of data flowing in and out of the Database. It translates
    /// different types of data so that is volontary not generic and strongly typed for a specific
    /// usage.
    /// </summary>
    internal static class MobileTranslator
    {
        #region CameraImage
        /// <summary>
        /// Creates a CameraImage from a BackOfficeDataSet.ImagesRow
        /// </summary>
        /// <param name="pImageRow">An ImageRow to be translated.</param>
        /// <param name="pCameraName">The Camera Name</param>
        /// <param name="pCameraSourceName">The CameraSource(LPR) Name</param>
        public static CameraImage CreateCameraImage(DataSet.BackOfficeDataSet.ImagesRow pImageRow, string pCameraName, string pCameraSourceName)
        {
            // A null image column becomes an empty array, so the size passed on is 0 and the image
            // is never null. A null watermark stays null.
            byte[] image = pImageRow.IsdataNull() ? new byte[0] : pImageRow.data;
            byte[] watermark = pImageRow.IswatermarkNull() ? null : pImageRow.watermark;
            return new CameraImage(pImageRow.imageID, pImageRow.timeStamp, pCameraSourceName, pCameraName, image, image.Length, watermark);
        }

        /// <summary>
        /// Creates a CameraImage from a data reader
        /// </summary>
        /// <param name="pImageRowBasedDataReader">An image row-based Data reader to be translated.</param>
        /// <param name="pCameraRowBasedDataReader">A camera row-based Data reader</param>
        public static CameraImage CreateCameraImage(IDataReader pImageRowBasedDataReader, IDataReader pCameraRowBasedDataReader)
        {
            // Column 5 holds the image bytes and column 7 the watermark. A null image becomes an
            // empty array with length 0, and a null watermark stays null.
            byte[] image = pImageRowBasedDataReader[5] == DBNull.Value ? new byte[0] : (byte[])pImageRowBasedDataReader[5];
            byte[] watermark = pImageRowBasedDataReader[7] == DBNull.Value ? null : (byte[])pImageRowBasedDataReader[7];

            // The camera reader supplies the source name from column 3 and the camera name from
            // column 2, in that order. It must already be positioned on the matching camera row.
            CameraImage cameraImage = new CameraImage(pImageRowBasedDataReader.GetGuid(0), pImageRowBasedDataReader.GetDateTime(1), pCameraRowBasedDataReader.GetString(3), pCameraRowBasedDataReader.GetString(2), image, image.Length, watermark);
            // Column 6 is read as the arc length only when the query returns exactly eight
            // columns. Any other shape leaves ArcLengthDistance at its default.
            if (pImageRowBasedDataReader.FieldCount == 8)
            {
                if (!pImageRowBasedDataReader.IsDBNull(6))
                {
                    cameraImage.ArcLengthDistance = pImageRowBasedDataReader.GetDouble(6);
                }
            }

            return cameraImage;
        }

        /// <summary>
        /// Creates a CameraImage from a data reader
        /// </summary>
        /// <param name="pImageRowBasedDataReader">An image row-based Data reader to be translated.</param>
        /// <param name="pCameraName">The Camera Name</param>
        /// <param name="pCameraSourceName">The CameraSource(LPR) Name</param>
        public static CameraImage CreateCameraImage(IDataReader pImageRowBasedDataReader, string pCameraName, string pCameraSourceName)
        {
            // Same column layout as the two-reader overload, but the camera names come from the
            // caller.
            byte[] image = pImageRowBasedDataReader[5] == DBNull.Value ? new byte[0] : (byte[])pImageRowBasedDataReader[5];
            byte[] watermark = pImageRowBasedDataReader[7] == DBNull.Value ? null : (byte[])pImageRowBasedDataReader[7];

            CameraImage cameraImage = new CameraImage(pImageRowBasedDataReader.GetGuid(0), pImageRowBasedDataReader.GetDateTime(1), pCameraSourceName, pCameraName, image, image.Length, watermark);
            // Arc length is taken only from eight-column results and only when column 6 is not
            // null.
            if (pImageRowBasedDataReader.FieldCount == 8)
            {
                if (!pImageRowBasedDataReader.IsDBNull(6))
                {
                    cameraImage.ArcLengthDistance = pImageRowBasedDataReader.GetDouble(6);
                }
            }

            return cameraImage;
        }
        #endregion CameraImage

        #region Hits

        /// <summary>
        /// Creates a Hit from a BackOfficeDataSet.HitsRow
        /// </summary>
        /// <param name="pHotListHitRow">A HitsRow to be translated.</param>
        public static Hit CreateHit(DataSet.BackOfficeDataSet.HitsRow pHotListHitRow, Vehicle pVehicle,
            string pHotListCategory, List<RecordAttribute> pHotlistAttributes, UserActionType pUserActionType)
        {
            // The hit record is built from the same row as the hit, so the plate and state values
            // match the hit's own columns. A null watermark stays null.
            Hit hotListHit = new Hit(
                pHotListHitRow.hitID,
                pHotListHitRow.dateTimeStamp,
                pVehicle,
                CreateHotlistRecord(pHotListHitRow, pHotListCategory, pHotlistAttributes),
                pUserActionType,
                pHotListHitRow.IswatermarkNull() ? null : pHotListHitRow.watermark
                );
            hotListHit.AcceptedHitCanEnforce = pHotListHitRow.acceptedHitCanEnforce;
            hotListHit.AcceptedHitCanNotEnforce = pHotListHitRow.acceptedHitCanNotEnforce;

            return hotListHit;
        }

        public static HitRecord CreateHotlistRecord(DataSet.BackOfficeDataSet.HitsRow pHotListHitRow, string pHotListCategory, List<RecordAttribute> pHotlistAttributes)
        {
            return new HitRecord(
                      pHotListHitRow.matchPlate,
                      pHotListHitRow.displayPlate,
                      pHotListHitRow.matchState,
                      pHotListCategory,
                      pHotlistAttributes);
        }
        #endregion Hits

        #region ManualHotlistEntry
        /// <summary>
        /// Creates a ManualHotlistEntry from a BackOfficeDataSet.ManualHotlistEntriesRow
        /// </summary>
        /// <param name="pManualHotlistEntryRow">A ManualHotlistEntriesRow to be translated.</param>
        public static ManualHotlistEntry CreateManualHotlistEntry(DataSet.BackOfficeDataSet.ManualHotlistEntriesRow pManualHotlistEntryRow, string pCategoryName, IUser pUser, Regex lowerAlphaPattern, Regex alphaNumericPattern)
        {
            HotlistRecord hotlistRecord = new HotlistRecord(pManualHotlistEntryRow.plate, pManualHotlistEntryRow.state, pCategoryName);

            ManualHotlistEntry manualHotlistEntry =
                new ManualHotlistEntry(pManualHotlistEntryRow.manualHotlistEntryID, pManualHotlistEntryRow.timeStamp, hotlistRecord, pUser)
                {
                    ExpirationInDays = pManualHotlistEntryRow.expiryDays,
                    Comment = pManualHotlistEntryRow.comment
                };

            return manualHotlistEntry;
        }
        #endregion ManualHotlistEntry

        #region Position
        /// <summary>
        /// Creates a Position from a BackOfficeDataSet.UnitStatesRow
        /// </summary>
        /// <param name="pUnitStateRow">A row representing a UnitState.</param>
        public static Position CreatePosition(DataSet.BackOfficeDataSet.UnitStatesRow pUnitStateRow)
        {
            // All three of heading, latitude and longitude must be present; if any is null the
            // unit state has no position and null is returned.
            if (!pUnitStateRow.IsheadingNull() && !pUnitStateRow.IslatitudeNull() && !pUnitStateRow.IslongitudeNull())
            {
                // Point2D takes longitude first, as X, and latitude second, as Y.
                return new Position(new Point2D(pUnitStateRow.longitude, pUnitStateRow.latitude),
                    new Heading(pUnitStateRow.heading, AngleUnit.Degree));
            }

            return null;
        }

        /// <summary>
        /// Creates a Position from a data reader.
        /// </summary>
        /// <param name="pUnitStateRowDataReader">A data reader pointing on a row representing a UnitState.</param>
        public static Position CreatePosition(IDataReader pUnitStateRowDataReader)
        {
            // Column 3 is latitude, 4 is longitude and 5 is heading. Both null and DBNull count as
            // missing, and any missing value gives a null position.
            if (pUnitStateRowDataReader[5] != null && pUnitStateRowDataReader[5] != DBNull.Value &&
                pUnitStateRowDataReader[3] != null && pUnitStateRowDataReader[3] != DBNull.Value &&
                pUnitStateRowDataReader[4] != null && pUnitStateRowDataReader[4] != DBNull.Value)
            {
                // Longitude from column 4 goes in as X, latitude from column 3 as Y.
                return new Position(new Point2D(pUnitStateRowDataReader.GetDouble(4),
                    pUnitStateRowDataReader.GetDouble(3)),
                    new Heading(pUnitStateRowDataReader.GetDouble(5), AngleUnit.Degree));
            }

            return null;
        }
        #endregion Position

        #region RecordAttribute
        /// <summary>
        /// Creates a RecordAttribute from a data reader.
        /// </summary>
        /// <param name="pAttributeRowBasedDataReader">A row-based ADO.NET data reader to be translated</param>
        public static RecordAttribute CreateRecordAttribute(IDataReader pAttributeRowBasedDataReader)
        {
            // Column 1 is the key and column 2 the value. Both are read as strings, so neither may
            // be null.
            return new RecordAttribute(pAttributeRowBasedDataReader.GetString(1), pAttributeRowBasedDataReader.GetString(2));
        }
        #endregion RecordAttribute

        #region UnitActivePeriod
        /// <summary>
        /// Creates a UnitActivePeriod from a BackOfficeDataSet.UnitActivePeriodsRow.
        /// </summary>
        /// <param name="pUnitActivePeriodsRow">A BackOfficeDataSet.UnitActivePeriodsRow to be translated.</param>
        /// <param name="pUnit">The unit related to the UnitActivePeriod</param>
        public static UnitActivePeriod CreateUnitActivePeriod(DataSet.BackOfficeDataSet.UnitActivePeriodsRow pUnitActivePeriodsRow, Unit pUnit)
        {
            // A null stop time is kept as null rather than a default date.
            DateTime? stopTime = null;
            if (!pUnitActivePeriodsRow.IsstopTimeNull())
            {
                stopTime = pUnitActivePeriodsRow.stopTime;
            }

            return new UnitActivePeriod(pUnitActivePeriodsRow.unitActiveID, pUnit, pUnitActivePeriodsRow.startTime, stopTime);
        }
        #endregion UnitActivePeriod

        #region UnitState
        /// <summary>
        /// Creates a UnitState from a BackOfficeDataSet.UnitStatesRow.
        /// </summary>
        /// <param name="pUnitStateRow">A BackOfficeDataSet.UnitStatesRow to be translated.</param>
        /// <param name="pPosition">The position linked to the UnitState</param>
        /// <param name="pUnit">The unit linked to the unitState</param>
        /// <param name="pUser">The User linked to the UnitState</param>
        public static UnitState CreateUnitState(DataSet.BackOfficeDataSet.UnitStatesRow pUnitStateRow, Position pPosition, Unit pUnit, IUser pUser)
        {
            return new UnitState(pUnitStateRow.unitStateID)
            {
                TimeStamp = pUnitStateRow.timeStamp,
                Speed = pUnitStateRow.speed,
                RadiusOfCurvature = pUnitStateRow.radiusOfCurvature,
                ArcLengthDistance = pUnitStateRow.arcLengthDistance,
                Address = new Address(pUnitStateRow.streetNumber, pUnitStateRow.streetName, pUnitStateRow.city,pUnitStateRow.postalCode, pUnitStateRow.backwardIntersectionStreetName, pUnitStateRow.forwardIntersectionStreetName),
                Position = pPosition,
                Unit = pUnit,
                User = pUser
            };
        }

        /// <summary>
        /// Creates a UnitState from a data reader
        /// </summary>
        /// <param name="pUnitStateRowBasedDataReader">A row-based data reader to be translated.</param>
        /// <param name="pPosition">The position linked to the UnitState</param>
        /// <param name="pUnit">The unit linked to the unitState</param>
        /// <param name="pUser">The User linked to the UnitState</param>
        public static UnitState CreateUnitState(IDataReader pUnitStateRowBasedDataReader, Position pPosition, Unit pUnit, IUser pUser)
        {
            // Address columns are read out of order: 10 is the street number, 11 the street name,
            // 14 the city and 15 the postal code. Then come 12 and 13 for the backward and forward
            // intersections. Column 10 must not be null, while the text columns may be.
            return new UnitState(pUnitStateRowBasedDataReader.GetGuid(0))
            {
                TimeStamp = pUnitStateRowBasedDataReader.GetDateTime(2),
                Speed = pUnitStateRowBasedDataReader.GetDouble(6),
                RadiusOfCurvature = pUnitStateRowBasedDataReader.GetDouble(7),
                ArcLengthDistance = pUnitStateRowBasedDataReader.GetDouble(8),
                Address = new Address(pUnitStateRowBasedDataReader.GetInt32(10), 
                            pUnitStateRowBasedDataReader.IsDBNull(11) ? null : pUnitStateRowBasedDataReader.GetString(11), 
                            pUnitStateRowBasedDataReader.IsDBNull(14) ? null : pUnitStateRowBasedDataReader.GetString(14), 
                            pUnitStateRowBasedDataReader.IsDBNull(15) ? null : pUnitStateRowBasedDataReader.GetString(15), 
                            pUnitStateRowBasedDataReader.IsDBNull(12) ? null : pUnitStateRowBasedDataReader.GetString(12), 
                            pUnitStateRowBasedDataReader.IsDBNull(13) ? null : pUnitStateRowBasedDataReader.GetString(13)),
                Position = pPosition,
                Unit = pUnit,
                User = pUser
            };
        }
        #endregion UnitState

        #region User
        /// <summary>
        /// Creates a User from a BackOfficeDataSet.UsersRow
        /// </summary>
        /// <param name="pUsersRow">A User database row to be translated.</param>
        public static IUser CreateUser(DataSet.BackOfficeDataSet.UsersRow pUsersRow)
        {
            UserType userType;
            // userType is stored as text and parsed by enum name. An unknown name, or a type other
            // than the two handled, gives null instead of an error.
            if (Enum.TryParse(pUsersRow.userType, out userType))
            {
                switch (userType)
                {
                    case UserType.SecurityCenter:
                        return new SecurityCenterUser(pUsersRow.userID,
                             pUsersRow.name,
                             pUsersRow.identifier,
                             pUsersRow.password,
                             AccessLevelType.None,
                             null,
                             (UserStatus)pUsersRow.userStatus, pUsersRow.passwordExpirationDate, pUsersRow.needChangePassword)
                        {
                            RetryCount = pUsersRow.retryCount
                        };
                    case UserType.Cloud:
                        return new CloudUser(pUsersRow.identifier,
                            pUsersRow.tenantId,
                            pUsersRow.principalId,
                            pUsersRow.name,
                            pUsersRow.userID);
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a User from a data reader
        /// </summary>
        /// <param name="dbReader">The mobile database data reader</param>
        public static IUser CreateUser(IDataReader dbReader)
        {
            // Here the user type is stored as an integer in column 8. Unlike the row overload, an
            // unknown value throws.
            int userTypeIndex = dbReader.GetInt32(8);
            switch (userTypeIndex)
            {
                case (int)UserType.SecurityCenter:
                    return new SecurityCenterUser(dbReader.GetGuid(0),
                    dbReader.GetString(1),
                    dbReader.GetString(2),
                    dbReader.GetString(3),
                    AccessLevelType.None,
                    null,
                    (UserStatus)dbReader.GetInt32(4),
                    dbReader.GetDateTime(5),
                    dbReader.GetBoolean(7))
                    {
                        RetryCount = dbReader.GetInt32(6)
                    };
                case (int)UserType.Cloud:
                    // For cloud users, column 2 is the identifier, 9 the tenant, 10 the principal
                    // and 1 the name.
                    return new CloudUser(dbReader.GetString(2), dbReader.GetString(9), dbReader.GetString(10), dbReader.GetString(1), dbReader.GetGuid(0));
                default:
                    throw new ArgumentException($"Invalid user type: {userTypeIndex}");
            }
        }
        #endregion User

        #region UserLogin
        /// <summary>
        /// Creates a User Login from a BackOfficeDataSet.UserLoginsRow
        /// </summary>
        /// <param name="pUserLoginsRow">A UserLogin database row to be translated.</param>
        /// <param name="pUser">The user linked to the UserLogin</param>
        /// <param name="pUnit">The Unit linked to the UserLogin</param>
        public static UserLogin CreateUserLogin(DataSet.BackOfficeDataSet.UserLoginsRow pUserLoginsRow, IUser pUser, Unit pUnit)
        {
            // An open login has a null logout time.
            DateTime? logOutTime = null;
            if (!pUserLoginsRow.IslogOutTimeNull())
            {
                logOutTime = pUserLoginsRow.logOutTime;
            }

            return new UserLogin(pUserLoginsRow.userLoginID,
                                pUnit,
                                pUser,
                                pUserLoginsRow.logInTime,
                                logOutTime);
        }

        #endregion UserLogin

        #region Vehicle
        /// <summary>
        /// Creates a Vehicle from a BackOfficeDataSet.ReadsRow.
        /// </summary>
        /// <param name="pVehicleRow">A BackOfficeDataSet.ReadsRow to be translated.</param>
        /// <param name="pAttributeList"> The vehicle attributes. Note that the only relevant attribute is the state, which is overwritten in the vehicle object by the State property.</param>
        /// <param name="lprCameraImage">The lpr camera image associated with the vehicle.</param>
        /// <param name="contextCameraImage">The context camera image associated with the vehicle.</param>
        /// <param name="pUnitState">The vehicle UnitState.</param>
        /// <param name="pUnit">The vehicle unit.</param>
        /// <param name="pReadSourceType">The source type of vehicle read.</param>
        public static Vehicle CreateVehicle(DataSet.BackOfficeDataSet.ReadsRow pVehicleRow, UnitState pUnitState, CameraImage lprCameraImage, CameraImage contextCameraImage, List<RecordAttribute> pAttributeList, Unit pUnit, IUser pUser, ReadSourceType pReadSourceType)
        {
            // If several attributes carry the key "State", the last one wins. A null or empty list
            // leaves the state empty.
            string state = string.Empty;

            if (pAttributeList != null)
            {
                foreach (RecordAttribute item in pAttributeList)
                {
                    if (item.Key == "State")
                    {
                        state = item.Value;
                    }
                }
            }
            
            Vehicle createdVehicle = new Vehicle(
                pVehicleRow.readID, 
                pVehicleRow.timeStamp,
                pUnit,
                pUser,
                pReadSourceType,
                pVehicleRow.plateOrPrimaryIdentifier,
                pUnitState,
                null)
            {
                    LprImage = lprCameraImage,
                    ContextImage = contextCameraImage
            };

            createdVehicle.Watermark = pVehicleRow.IswatermarkNull() ? null : pVehicleRow.watermark;
            createdVehicle.State = state;
            createdVehicle.AnalyticsInfoAttributes = Vehicle.DeserializeAnalyticsInfoAttributes(pVehicleRow.analyticsInfo);

            // A location is set only when both latitude and longitude are present. Longitude is X
            // and latitude Y.
            createdVehicle.Location = pVehicleRow.IslatitudeNull() || pVehicleRow.IslongitudeNull() ? default(Point2D?) : new Point2D(pVehicleRow.longitude, pVehicleRow.latitude);

            // Attributes are added after State has been set from them, and the object returned by
            // AddAttributes is what the caller gets.
            return createdVehicle.AddAttributes(pAttributeList);
        }

        /// <summary>
        /// Creates a Vehicle from a data reader
        /// </summary>
        /// <param name="pDataReader">The data reader pointing to a vehicle row in the database</param>
        /// <param name="pAttributeList"> The vehicle attributes. Note that the only relevant attribute is the state, which is overwritten in the vehicle object by the State property.</param>
        /// <param name="pContextCameraImage">The context camera image associated with the vehicle.</param>
        /// <param name="pUnitState">The vehicle UnitState.</param>
        /// <param name="pReadSourceType">The source type of vehicle read.</param>
        /// <param name="lprCameraImage">The camera associated to the vehicle.</param>
        /// <param name="pUnit">The unit associated to the vehicle.</param>
        public static Vehicle CreateVehicle(IDataReader pDataReader, UnitState pUnitState, CameraImage lprCameraImage, CameraImage pContextCameraImage, List<RecordAttribute> pAttributeList, Unit pUnit, IUser pUser, ReadSourceType pReadSourceType)
        {
            // Column 6 is latitude and column 7 longitude. Both must be present for a location to
            // be set.
            Point2D? location = null;
            if (pDataReader[6] != DBNull.Value && pDataReader[7] != DBNull.Value)
            {
                location = new Point2D(pDataReader.GetDouble(7), pDataReader.GetDouble(6));
            }

            // A null read ID gives Guid.Empty and a null timestamp gives DateTime.MinValue, so
            // callers must treat these as "missing".
            Guid guid = Guid.Empty;
            if (pDataReader[0] != DBNull.Value)
            {
                guid = pDataReader.GetGuid(0);
            }

            DateTime readDateTimeStamp = DateTime.MinValue;

            if (pDataReader[1] != DBNull.Value)
            {
                readDateTimeStamp = pDataReader.GetDateTime(1);
            }
            
            string plateOrPrimaryIdentifier = string.Empty;
            if (pDataReader[3] != DBNull.Value)
            {
                plateOrPrimaryIdentifier = pDataReader.GetString(3);
            }

            byte[] watermark = null;

            if (pDataReader[9] != DBNull.Value)
		    {
                watermark = (byte[])pDataReader[9];
		    }

            string analyticsInfo = string.Empty;

            if (pDataReader[10] != DBNull.Value)
            {
                analyticsInfo = pDataReader.GetString(10);
            }

            int streetNumber = 0;
            if (pDataReader[11] != DBNull.Value)
            {
                streetNumber = pDataReader.GetInt32(11);
            }

            // Null address text columns end up as empty strings, not null.
            string streetName = string.Empty;
            if (pDataReader[12] != DBNull.Value)
            {
                streetName = pDataReader.IsDBNull(12) ? null : pDataReader.GetString(12);
            }

            string intersectionBw = string.Empty;
            if (pDataReader[13] != DBNull.Value)
            {
                intersectionBw = pDataReader.IsDBNull(13) ? null : pDataReader.GetString(13);
            }

            string intersectionFw = string.Empty;
            if (pDataReader[14] != DBNull.Value)
            {
                intersectionFw = pDataReader.IsDBNull(14) ? null : pDataReader.GetString(14);
            }

            string city = string.Empty;
            if (pDataReader[15] != DBNull.Value)
            {
                city = pDataReader.IsDBNull(15) ? null : pDataReader.GetString(15);
            }

            string postalCode = string.Empty;
            if (pDataReader[16] != DBNull.Value)
            {
                postalCode = pDataReader.IsDBNull(16) ? null : pDataReader.GetString(16);
            }

            bool isUploadedToCloud = false;
            if (pDataReader[17] != DBNull.Value)
            {
                isUploadedToCloud = pDataReader.GetBoolean(17);
            }

            bool areTiresImageUploadedToCloud = false;
            if (pDataReader[18] != DBNull.Value)
            {
                areTiresImageUploadedToCloud = pDataReader.GetBoolean(18);
            }

            Guid oldGuid = Guid.Empty;
            if (pDataReader[19] != DBNull.Value)
            {
                oldGuid = pDataReader.GetGuid(19);
            }

            string state = string.Empty;

            // In this overload pAttributeList must not be null. The last "State" attribute wins.
            foreach (RecordAttribute item in pAttributeList)
            {
                if (item.Key == "State")
                {
                    state = item.Value;
                }
            }
            
            // The vehicle produced by AddAttributes is the one the cloud flags are then set on.
            Vehicle createdVehicle = new Vehicle(
                guid, 
                readDateTimeStamp,
                pUnit,
                pUser,
                pReadSourceType,
                plateOrPrimaryIdentifier,
                pUnitState,
                null)
                                     {
                                        Location = location,
                                        LprImage = lprCameraImage,
                                        ContextImage = pContextCameraImage,
                                        Watermark = watermark,
                                        Address = new Address(streetNumber, streetName, city, postalCode, intersectionBw, intersectionFw),
                                        State = state,
                                        AnalyticsInfoAttributes = Vehicle.DeserializeAnalyticsInfoAttributes(analyticsInfo),
                                        OldVehicleId = oldGuid
                                     }.AddAttributes(pAttributeList);
            createdVehicle.IsUploadedToCloud = isUploadedToCloud;
            createdVehicle.AreTireImagesUploadedToCloud = areTiresImageUploadedToCloud;

            return createdVehicle;
        }
        #endregion Vehicle

        #region VehicleLocation
        /// <summary>
        /// Creates a VehicleLocation from a BackOfficeDataSet.ReadLocationsRow        
        /// </summary>
        public static VehicleLocation CreateVehicleLocation(DataSet.BackOfficeDataSet.ReadLocationsRow pVehicleLocationsRow, Color pUnitColor)
        {
            // With no unit state, the read is drawn light green and carries Guid.Empty instead of
            // a unit state ID.
            return new VehicleLocation(
                pVehicleLocationsRow.ReadID,
                new Point2D(pVehicleLocationsRow.Longitude, pVehicleLocationsRow.Latitude),
                pVehicleLocationsRow.IsUnitStateIDNull() ? Color.LightGreen : pUnitColor,
                pVehicleLocationsRow.ZoneColor == 0 ? Color.Empty : Color.FromArgb(pVehicleLocationsRow.ZoneColor),
                pVehicleLocationsRow.IsUnitStateIDNull() ? Guid.Empty : pVehicleLocationsRow.UnitStateID,
                pVehicleLocationsRow.IsHit,
                (ReadType)Enum.ToObject(typeof(ReadType), pVehicleLocationsRow.ReadType),
                pVehicleLocationsRow.HitColor,
                pVehicleLocationsRow.MultipleHitInfo,
                pVehicleLocationsRow.covert);
        }
        #endregion VehicleLocation
    }
}
