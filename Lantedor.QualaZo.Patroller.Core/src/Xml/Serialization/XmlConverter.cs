/*
 * Maps service data objects (hits, reads, positions and login records) onto the XML entity classes
 * that serialize them, with one Convert overload per source type. Every timestamp is written as
 * "yyyy/MM/dd HH:mm:ss" with the invariant culture, and numbers also go through the invariant
 * culture, so the output does not depend on the machine's locale. A null hit, read or position
 * returns null, but a null login record returns an empty list. The hit conversion also reads a
 * matched plate out of the hit's attributes XML through FindMatchedPlate.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Entities;
using System.Globalization;
using System.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Xml.Serialization
{
    /// <summary>
    /// Provides methods to convert wcf contracts to xml representation.
    /// </summary>
    internal static class XmlConverter
    {
        /// <summary>
        /// Converts a hit data into a hitXml.
        /// </summary>
        /// <param name="hitData">The hit data</param>
        /// <returns>The hit xml</returns>
        public static HitXml Convert(HitData hitData)
        {
            if (hitData == null)
            {
                return null;
            }

            var plateNumber = hitData.DisplayPlateNumber;
            // The written plate depends on the hit type. For example, an AlternateRead hit whose
            // Read2 plate is "ABC123" is written with "ABC123" whatever DisplayPlateNumber holds.
            // Hit types that have no case here keep DisplayPlateNumber.
            switch (hitData.HitType)
            {
                case HitType.CurrentRead:
                    plateNumber = hitData.Read1.PlateNumber;
                    break;
                case HitType.AlternateRead:
                    plateNumber = hitData.Read2.PlateNumber;
                    break;
                case HitType.SilentHit:
                    // The exception is not caught in this method, so it reaches the caller.
                    throw new NotSupportedException("Offload of Overtime hits in a standalone mode are not supported.");
            }
            
            // A missing read becomes Guid.Empty, which HitXml still writes as an all-zero Guid
            // string. A null reject reason becomes an empty string, which the writer skips as an
            // attribute.
            return new HitXml
            {
                Attributes = hitData.AttributesXml,
                DisplayPlateNumber = plateNumber,
                HitId = hitData.HitId,
                HitType = hitData.HitType.ToString(),
                HitUserAction = hitData.HitUserAction.ToString(),
                ReadId1 = hitData.Read1 == null ? Guid.Empty : hitData.Read1.ReadId,
                ReadId2 = hitData.Read2 == null ? Guid.Empty : hitData.Read2.ReadId,
                RejectReason = hitData.RejectReason == null ? string.Empty : hitData.RejectReason.ToString(CultureInfo.InvariantCulture),
                MatchedPlate = FindMatchedPlate(hitData),
                TimestampUtc = hitData.TimestampUtc.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Converts a read data into a readXml.
        /// </summary>
        /// <param name="patrollerReadData">the read data</param>
        /// <param name="contextImage">the context image as a base64 string</param>
        /// <param name="lprImage">the lpr image as a base64 string</param>
        /// <param name="tireImage">the tire image as a base64 string</param>
        /// <returns>The read xml</returns>
        public static ReadXml Convert(PatrollerReadData patrollerReadData, string contextImage, string lprImage,
            string tireImage)
        {
            // PlatePositionId stays Guid.Empty.
            if (patrollerReadData == null)
            {
                return null;
            }
            // The three image strings are stored unchanged. A missing PositionData gives
            // Guid.Empty for PatrollerPositionId, and that value is still written on
            // serialization.
            return new ReadXml
            {
                Attributes = patrollerReadData.AnalyticsInfos,
                CameraOrientation = patrollerReadData.CameraOrientation.ToString(),
                CivicNumber = patrollerReadData.CivicNumber.ToString(CultureInfo.InvariantCulture),
                ContextImage = contextImage,
                IsManual = patrollerReadData.IsManualEntry.ToString(CultureInfo.InvariantCulture),
                LprImage = lprImage,
                PlateNumber = patrollerReadData.PlateNumber,
                PatrollerPositionId = patrollerReadData.PositionData == null ? Guid.Empty : patrollerReadData.PositionData.PositionId,
                ReadId = patrollerReadData.ReadId,
                State = patrollerReadData.State,
                StreetName = patrollerReadData.StreetName,
                TireImage = tireImage,
                TimestampUtc = patrollerReadData.TimestampUtc.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Converts a position data into a positionXml.
        /// </summary>
        /// <param name="positionData">the position data</param>
        /// <returns>The position xml</returns>
        public static PositionXml Convert(PositionData positionData)
        {
            if (positionData == null)
            {
                return null;
            }
            // X is written as Longitude and Y as Latitude, so swapping the source axes would swap
            // the output attributes.
            return new PositionXml
            {
                Id = positionData.PositionId,
                Longitude = positionData.X.ToString(CultureInfo.InvariantCulture),
                Latitude = positionData.Y.ToString(CultureInfo.InvariantCulture),
                TimestampUtc = positionData.TimestampUtc.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                Speed = positionData.Speed.ToString(CultureInfo.InvariantCulture),
                Heading = positionData.Heading.ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Converts a UserLoginData object into a AcivityXml
        /// </summary>
        /// <param name="userLoginData">the UserLoginData object</param>
        public static IList<ActivityXml> Convert(UserLoginData userLoginData)
        {
            if (userLoginData == null)
            {
                return new List<ActivityXml>();
            }

            // The list always starts with one Login entry. A Logout entry is added only when a
            // logout time is present, so the list holds one or two items. For example, a login at
            // 2014/06/20 20:21:53 with no logout yields only the Login entry.
            var activities = new List<ActivityXml>();
            activities.Add(new ActivityXml
            {
                Type = "Login",
                Timestamp = userLoginData.LoginTimestampUtc.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)
            });

            if (userLoginData.LogoutTimestampUtc.HasValue)
            {
                activities.Add(new ActivityXml
                {
                    Type = "Logout",
                    Timestamp = userLoginData.LogoutTimestampUtc.Value.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)
                });
            }

            return activities;
        }

        /// <summary>
        /// Finds the matched license plate number.
        /// </summary>
        private static string FindMatchedPlate(HitData hitData)
        {
            // With no attributes XML there is nothing to parse, so the result is an empty string
            // rather than null.
            if (string.IsNullOrEmpty(hitData.AttributesXml))
            {
                return string.Empty;
            }

            var matchedPlate = string.Empty;
            try
            {
                var xmlDocument = new XmlDocument();
                // Takes the inner text of the first Attribute element anywhere in the document
                // whose name attribute is MatchPlate. Malformed XML throws here, the catch
                // swallows the exception, and the empty default is returned.
                xmlDocument.LoadXml(hitData.AttributesXml);
                var nameAttributeNode =
                    xmlDocument.SelectSingleNode("//Attribute[@name='MatchPlate']");
                if (nameAttributeNode != null)
                {
                    matchedPlate = nameAttributeNode.InnerText;
                }
            }
            catch
            {
                // No operation
            }
            // The result is never null. It is either the found text or an empty string.
            return matchedPlate;
        }
    }
}
