/*
 * Reads and writes PatrollerInfo over binary streams and formats it as text for display. The
 * public Deserialize fills the five base fields through the private extension. It then reads
 * privacy settings only when the stream version is at least 1.2, and the LPR unit list and
 * name-update time only at 1.3 or later. Serialize always writes all of these, so its layout is
 * the one a 1.3 reader expects. The privacy block goes through PrivacyDataSettingsHelper and each
 * unit through PatrollerLprUnitInfoHelper, in the same order on both sides.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helper class for Platform owned code for PatrollerInfo that extend generated PatrollerInfo
    /// </summary>
    public static class PatrollerInfoHelper
    {
        public static PatrollerInfo Deserialize(BinaryReader stream, System.Version streamingVersion)
        {
            var patrollerInfo = new PatrollerInfo();
            // The private Deserialize leaves PrivacySettings as a default instance and LprUnits
            // null, so a stream older than 1.2 or 1.3 keeps those values.
            patrollerInfo.Deserialize(stream);
            if (streamingVersion >= new System.Version(1, 2))
            {
                // This is the flag written by Serialize. When it is false, the default settings
                // created by the private Deserialize stay in place, so PrivacySettings is not
                // null.
                bool privacySettingsExist = stream.DeserializeBoolean();
                if (privacySettingsExist)
                {
                    patrollerInfo.PrivacySettings.Deserialize(stream);
                }
            }
            if (streamingVersion >= new System.Version(1, 3))
            {
                // A count of zero or less skips the loop and yields an empty array.
                var numberOfLprUnits = stream.DeserializeInt32();
                var lprUnits = new List<PatrollerLprUnitInfo>();
                for (int i = 0; i < numberOfLprUnits; i++)
                {
                    lprUnits.Add(PatrollerLprUnitInfoHelper.Deserialize(stream));
                }

                // For example, a writer with LprUnits null sends a count of 0, and the reader gets
                // an empty array rather than null.
                patrollerInfo.LprUnits = lprUnits.ToArray();
                patrollerInfo.LastPatrollerNameUpdated = stream.DeserializeDateTime();
            }
            return patrollerInfo;
        }

        /// <summary>
        /// Fields go out in exactly the order Deserialize reads them. A reader given a version
        /// below 1.3 stops before the unit list and leaves the trailing bytes unread.
        /// </summary>
        public static void Serialize(this PatrollerInfo patrollerInfo, BinaryWriter stream)
        {
            stream.SerializeGuid(patrollerInfo.PatrollerId);
            stream.SerializeInt32((int)patrollerInfo.PatrollerType);
            stream.SerializeString(patrollerInfo.PatrollerName);
            stream.SerializeString(patrollerInfo.SoftwareVersion);
            stream.SerializeString(patrollerInfo.TimeZoneId);
            stream.SerializeBoolean(patrollerInfo.PrivacySettings != null);
            if (patrollerInfo.PrivacySettings != null)
            {
                patrollerInfo.PrivacySettings.Serialize(stream);
            }
            stream.SerializeInt32(patrollerInfo.LprUnits == null ? 0 : patrollerInfo.LprUnits.Length);
            if (patrollerInfo.LprUnits != null)
            {
                foreach (var lprUnit in patrollerInfo.LprUnits)
                {
                    lprUnit.Serialize(stream);
                }
            }

            stream.SerializeDateTime(patrollerInfo.LastPatrollerNameUpdated);
        }

        /// <summary>
        /// Decode a PatrollerInfo from a stream
        /// </summary>
        private static void Deserialize(this PatrollerInfo patrollerInfo, BinaryReader stream)
        {
            patrollerInfo.PatrollerId = stream.DeserializeGuid();
            // The value is read as Int32 and narrowed to byte before the enum cast. In an
            // unchecked context, 258 becomes 2.
            patrollerInfo.PatrollerType = (PatrollerSubtype)(byte)stream.DeserializeInt32();
            patrollerInfo.PatrollerName = stream.DeserializeString();
            patrollerInfo.SoftwareVersion = stream.DeserializeString();
            patrollerInfo.TimeZoneId = stream.DeserializeString();
            // A fresh instance is needed so the public Deserialize can fill it in place.
            patrollerInfo.PrivacySettings = new PrivacyDataSettings();
            patrollerInfo.LprUnits = null;
        }

        public static string Print(this PatrollerInfo patrollerInfo)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("PatrollerInfo");
            // IPAddress and MachineName are printed but not written by Serialize, so after a round
            // trip they hold whatever a new PatrollerInfo starts with.
            sb.AppendLine(string.Format("\tIPAddress:                   {0}", patrollerInfo.IPAddress));
            sb.AppendLine(string.Format("\tUnitName:                    {0}", patrollerInfo.PatrollerName));
            sb.AppendLine(string.Format("\tLastPatrollerNameUpdated:    {0}", patrollerInfo.LastPatrollerNameUpdated));
            sb.AppendLine(string.Format("\tUnitId:                      {0}", patrollerInfo.PatrollerId));
            sb.AppendLine(string.Format("\tUnitType:                    {0}", patrollerInfo.PatrollerType));
            sb.AppendLine(string.Format("\tTimeZoneId:                  {0}", patrollerInfo.TimeZoneId));
            sb.AppendLine(string.Format("\tLprUnits number:             {0}", patrollerInfo.LprUnits == null ? 0 : patrollerInfo.LprUnits.Length));
            sb.AppendLine(string.Format("\tSoftwareVersion:             {0}", patrollerInfo.SoftwareVersion));
            sb.AppendLine(string.Format("\tMachineName:                 {0}", patrollerInfo.MachineName));
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
