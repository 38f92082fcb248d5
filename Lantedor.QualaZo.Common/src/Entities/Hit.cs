using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Threading;
using Lantedor.HashAlgorithms;
using Lantedor;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Represents a hit which is the combination of a vehicle and associated metadata.
    /// </summary>
    [Serializable]
    public sealed class Hit : IAsyncObj, IHit
    {
        #region Fields

        /// <summary>
        /// Identity of the hit; it is the first field hashed into the watermark, so changing it
        /// after the watermark is computed makes HasValidWatermarkHash return false.
        /// </summary>
        private Guid m_hitId;
        private DateTime m_timeStamp;
        private UserActionType m_userAction;
        private Vehicle m_vehicle;

        // the overtime vehicle and overview images if overtime is configured
        private Vehicle m_vehiculeOvertime;
        /// <summary>
        /// Layout is the SHA256 hash followed by one trailing version byte, as built by
        /// ComputeWatermark and split by HasValidWatermarkHash.
        /// </summary>
        private byte[] m_watermark;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the accepted hit enforcement status
        /// </summary>
        public bool AcceptedHitCanEnforce { get; set; }

        /// <summary>
        /// Gets the rejected hit enforcement status
        /// </summary>
        public bool AcceptedHitCanNotEnforce { get; set; }

        /// <summary>
        /// Represents the identifier for the asynchronous object.
        /// </summary>
        public AsyncType AsyncID
        {
            get { return AsyncType.AsyncHit; }
        }

        /// <summary>
        /// Identifier used to keep track of a hit while it is staged
        /// </summary>
        public string Identifier
        {
            // Derived from HitId on every call, so it changes whenever HitId is reassigned.
            get { return HitId.ToString(); }
        }

        /// <summary>
        /// Gets/sets the unique identifer of the hit.
        /// </summary>
        public Guid HitId
        {
            get { return m_hitId; }
            set { m_hitId = value; }
        }

        /// <summary>
        /// Get the associates hit record.
        /// </summary>
        public HitRecord HitRecord { get; private set; }

        /// <summary>
        /// Gets/sets the type of hit
        /// </summary>
        public HitType HitType
        {
            get
            {
                // Throws NullReferenceException when HitRecord is null, which the watermark-only
                // constructor allows if given a null record.
                return HitRecord.HitType;
            }

            set
            {
                HitRecord.HitType = value;
            }
        }

        /// <summary>
        /// True if the hit alert has been muted by the user.
        /// </summary>
        public bool IsMuted { get; set; }

        /// <summary>
        /// Gets/sets the message that was received from the LPRService
        /// </summary>
        public string ProcessMessage { get; set; }

        /// <summary>
        /// Gets the image of the <see cref="VehicleOvertime"/> (Corresponds to the overview or tire image depending on settings).
        /// </summary>
        public CameraImage SelectedOverviewOrTireImage1
        {
            get
            {
                if (VehicleOvertime != null)
                {
                    return VehicleOvertime.OverviewOrTireImage;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the image of the <see cref="Vehicle"/> (Corresponds to the overview or tire image depending on settings).
        /// </summary>
        public CameraImage SelectedOverviewOrTireImage2
        {
            get
            {
                if (Vehicle != null)
                {
                    return Vehicle.OverviewOrTireImage;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the date and time when the hit was reported.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
            internal set { m_timeStamp = value; }
        }

        /// <summary>
        /// Gets or sets the user action of the hit.
        /// </summary>
        public UserActionType UserAction
        {
            get { return m_userAction; }
            set { m_userAction = value; }
        }

        /// <summary>
        /// Gets/sets the vehicle associated with the hit.
        /// The vehicle of the hit is the primary LPR vehicle, its the vehicle triggering this hit and its associated images.
        /// </summary>
        public Vehicle Vehicle
        {
            get { return m_vehicle; }
            set
            {
                // Setting the vehicle registers this hit on it, so the link is kept in both
                // directions; assigning null only clears the field here.
                m_vehicle = value;
                if (m_vehicle != null)
                {
                    // Setting the same vehicle twice calls AddHit twice; whether that duplicates
                    // the entry depends on Vehicle.AddHit.
                    m_vehicle.AddHit(this);
                }
            }
        }

        /// <summary>
        /// Gets/sets the secondary vehicle associated with the hit.
        /// Represents a reference to the secondary vehicle involved in the hit, if any exists. It is the LPR image from the second station (If configured) in an overtime station configuration.
        /// </summary>
        public Vehicle VehicleOvertime
        {
            get { return m_vehiculeOvertime; }
            set
            {
                // Null is ignored rather than stored, so an existing overtime vehicle and its Guid
                // can never be cleared through this setter.
                if (value == null)
                {
                    return;
                }

                // The Guid goes into the hit record before the field is set; with no HitRecord the
                // Guid is dropped silently while the vehicle is still kept.
                VehicleOvertimeGuid = value.VehicleId;
                m_vehiculeOvertime = value;
                m_vehiculeOvertime.AddHit(this);
            }
        }

        /// <summary>
        /// Gets the second VehicleId . Always exists (Guid.Empty if no secondary vehicle) in the first vehicle of a pair.
        /// </summary>
        public Guid VehicleOvertimeGuid
        {
            get
            {
                // The value lives only in the record's attributes, so it is hashed with the record
                // in the version 1 watermark.
                if (HitRecord != null)
                {
                    return HitRecord.VehicleOvertimeGuid;
                }
                return Guid.Empty;
            }
            set
            {
                if (HitRecord != null)
                {
                    HitRecord.VehicleOvertimeGuid = value;
                }
            }
        }

        /// <summary>
        /// Gets the hit watermark or null if the watermark is missing or invalid.
        /// </summary>
        public byte[] Watermark
        {
            get
            {
                return m_watermark;
            }
            internal set
            {
                m_watermark = value;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Hit"/> class.
        /// </summary>
        public Hit(Guid id, HitType type, UserActionType userAction, DateTime timestamp, IEnumerable<KeyValuePair<string, string>> metadatas, CovertType covertType, string matchPlate, Color color, string plateState, string rejectReason, string category, string audioPath, int priority,
            string hotlistName, string multipleHit, Vehicle vehicle, Vehicle vehicleOvertime, bool acceptedHitCanEnforce, bool acceptedHitCanNotEnforce, string processMessage)
        {
            // The match plate is passed as both match and display plate, so the displayed plate
            // always equals the matched one here.
            HitRecord = new HitRecord(matchPlate, matchPlate, plateState, category, metadatas.Select(m => new RecordAttribute(m.Key, m.Value)).ToList());
            HitId = id;
            // HitType writes through HitRecord, so the record must be created first.
            HitType = type;
            UserAction = userAction;
            TimeStamp = timestamp;
            HitRecord.CovertType = covertType;
            HitRecord.HitColor = color;
            // Attributes with null or empty values are refused by AddAttribute anyway; this check
            // also keeps an empty reason from being recorded.
            if (!string.IsNullOrEmpty(rejectReason))
            {
                HitRecord.AddAttribute("RejectReason", rejectReason);
            }
            HitRecord.AudioPath = audioPath;
            HitRecord.HitPriority = priority;
            HitRecord.HotlistName = hotlistName;
            HitRecord.MultipleHit = multipleHit;

            // Vehicles are assigned after HitRecord exists because the overtime setter stores its
            // Guid in the record.
            Vehicle = vehicle;
            VehicleOvertime = vehicleOvertime;
            AcceptedHitCanEnforce = acceptedHitCanEnforce;
            AcceptedHitCanNotEnforce = acceptedHitCanNotEnforce;
            ProcessMessage = processMessage;
        }

        public Hit(Guid id, HitType type, UserActionType userAction, DateTime timestamp, IEnumerable<RecordAttribute> attributeList,string matchPlate, string plateState,string category, Vehicle vehicle, Vehicle vehicleOvertime, bool acceptedHitCanEnforce, bool acceptedHitCanNotEnforce, string processMessage)
        {
            // Attributes are copied into new RecordAttribute objects so the new record does not
            // share mutable attributes with the source list.
            HitRecord = new HitRecord(matchPlate, matchPlate, plateState, category, attributeList.Select(m => new RecordAttribute(m.Key, m.Value)).ToList());
            HitId = id;
            HitType = type;
            UserAction = userAction;
            TimeStamp = timestamp;

            Vehicle = vehicle;
            VehicleOvertime = vehicleOvertime;
            AcceptedHitCanEnforce = acceptedHitCanEnforce;
            AcceptedHitCanNotEnforce = acceptedHitCanNotEnforce;
            ProcessMessage = processMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hit"/> class.
        /// </summary>
        /// <param name="pTimeStamp">Timestamp of the hit.</param>
        /// <param name="pVehicle">Vehicle associated with the hit.</param>
        /// <param name="pHitRecord">HitRecord related information</param>
        /// <param name="pUserAction">The user action on the hit.</param>
        /// <param name="isMuted">True if the hit is muted.</param>
        public Hit(DateTime pTimeStamp, Vehicle pVehicle, HitRecord pHitRecord, UserActionType pUserAction, bool isMuted = false)
            : this(System.Guid.NewGuid(), pTimeStamp, pVehicle, pHitRecord, pUserAction)
        {
            IsMuted = isMuted;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hit"/> class.
        /// </summary>
        /// <param name="pTimeStamp">Timestamp of the hit.</param>
        /// <param name="pVehicle">Vehicle associated with the hit.</param>
        /// <param name="pHitRecord">HitRecord related information</param>
        /// <param name="pUserAction">The user action on the hit.</param>
        /// <param name="overtimeVehicle">Related vehicle used for overtime</param>
        public Hit(DateTime pTimeStamp, Vehicle pVehicle, HitRecord pHitRecord, UserActionType pUserAction, Vehicle overtimeVehicle)
            : this(System.Guid.NewGuid(), pTimeStamp, pVehicle, pHitRecord, pUserAction)
        {
            VehicleOvertime = overtimeVehicle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hit"/> class.
        /// </summary>
        /// <param name="pHitId">Unique hit identifier.</param>
        /// <param name="pTimeStamp">Timestamp of the hit.</param>
        /// <param name="pVehicle">Vehicle associated with the hit.</param>
        /// <param name="pHitRecord">HitRecord related information</param>
        /// <param name="pUserAction">The user action on the hit.</param>
        public Hit(Guid pHitId, DateTime pTimeStamp, Vehicle pVehicle, HitRecord pHitRecord,
            UserActionType pUserAction) : this(pHitId, pTimeStamp, pVehicle, pHitRecord,
                pUserAction, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hit"/> class.
        /// </summary>
        /// <param name="pHitId">Unique hit identifier.</param>
        /// <param name="pTimeStamp">Timestamp of the hit.</param>
        /// <param name="pVehicle">The vehicle in the hit</param>
        /// <param name="pHitRecord">The hit record</param>
        /// <param name="pUserAction">The user action on the hit</param>
        /// <param name="pWatermark">The watermark of the hit</param>
        public Hit(Guid pHitId, DateTime pTimeStamp, Vehicle pVehicle, HitRecord pHitRecord,
            UserActionType pUserAction, byte[] pWatermark)
        {
            // Fields are written directly, so HitType is not pushed into the record and the record
            // passed in is used as is.
            m_hitId = pHitId;
            m_timeStamp = pTimeStamp;
            Vehicle = pVehicle;
            // HitRecord may be null here; HitType and the hash data then throw when read.
            HitRecord = pHitRecord;
            m_userAction = pUserAction;
            m_watermark = pWatermark;
            // Both enforcement flags default to true for hits built from a record.
            AcceptedHitCanEnforce = true;
            AcceptedHitCanNotEnforce = true;
        }

        /// <summary>
        /// Copies through the attribute-list constructor, so the copy gets a new HitRecord but
        /// shares the Vehicle instances and registers itself on them too; the watermark is not
        /// copied.
        /// </summary>
        public Hit(Hit hit, UserActionType userActionType) : this(hit.HitId, hit.HitType, userActionType, hit.TimeStamp, hit.HitRecord.Attributes, hit.HitRecord.MatchPlateNumber, hit.HitRecord.PlateState, hit.HitRecord.Category, hit.Vehicle, hit.VehicleOvertime, hit.AcceptedHitCanEnforce, hit.AcceptedHitCanNotEnforce, hit.ProcessMessage)
        {
        }

        /// <summary>
        /// Same copy as above with a replaced timestamp; a new timestamp changes the hashed data,
        /// so any previous watermark would no longer match.
        /// </summary>
        public Hit(Hit hit, UserActionType userActionType, DateTime dateTime) : this(hit.HitId, hit.HitType, userActionType, dateTime, hit.HitRecord.Attributes, hit.HitRecord.MatchPlateNumber, hit.HitRecord.PlateState, hit.HitRecord.Category, hit.Vehicle, hit.VehicleOvertime, hit.AcceptedHitCanEnforce, hit.AcceptedHitCanNotEnforce, hit.ProcessMessage)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Compute the watermark for a hit and a specific algorithm version.
        /// </summary>
        /// <param name="hit">The hit to compute the watermark.</param>
        /// <param name="watermarkVersion">The version of algorithm to use.</param>
        /// <returns>The watermark computed using the given algorithm version.</returns>
        public static byte[] ComputeWatermark(Hit hit, byte watermarkVersion)
        {
            // NOTE: The vehicle/images do not get included because they do stealth changes at runtime. (ex. partial image for test LPR)

            if (hit == null)
            {
                // A null hit yields a null watermark instead of throwing.
                return null;
            }

            // Hash the hit.
            var serializedHitData = GetHashData(hit, watermarkVersion);
            // Only version 1 is known to GetHashData; any other version gives null and so no
            // watermark.
            if (serializedHitData == null)
            {
                return null;
            }
            // SHA256 yields 32 bytes, so a version 1 watermark is 33 bytes long.
            IHash hashAlgorithm = new SHA256();
            var hashValue = hashAlgorithm.ComputeHash(serializedHitData);

            // Append the hit version to the hash value
            var result = new byte[hashValue.Length + 1];
            hashValue.CopyTo(result, 0);
            // The version byte is not part of the hashed data; it only tells the verifier which
            // serialization to rebuild.
            result[result.Length - 1] = watermarkVersion;

            return result;
        }

        /// <summary>
        /// Verify if a hit has a valid watermark hash.
        /// </summary>
        /// <param name="hit">The hit to evaluate.</param>
        /// <returns>Returns true if the hit has a valid watermark.</returns>
        public static bool? HasValidWatermarkHash(Hit hit)
        {
            // Null means the watermark cannot be judged, which callers must tell apart from false
            // (judged invalid).
            if (hit == null || hit.Watermark == null)
            {
                return null;
            }

            // Validate the watermark
            // The last byte of the watermark is the version
            IHash hashAlgorithm = new SHA256();
            // An empty watermark array makes this index -1 and throws IndexOutOfRangeException.
            var version = hit.Watermark[hit.Watermark.Length - 1];
            var hash = new byte[hit.Watermark.Length - 1];
            Array.Copy(hit.Watermark, hash, hit.Watermark.Length - 1);
            // An unknown version gives null data here; that null is then handed straight to
            // VerifyHash.
            var serializedHitData = GetHashData(hit, version);

            // Verify watermark hash
            var verificationResult = hashAlgorithm.VerifyHash(serializedHitData, hash);
            // A null result from any image or vehicle check wins over a false one, because all
            // null checks run before any false check.
            if (verificationResult)
            {
                // Validate that our images and vehicles all have valid watermarks
                if (hit.SelectedOverviewOrTireImage1 != null && CameraImage.HasValidWatermark(hit.SelectedOverviewOrTireImage1) is null)
                {
                    return null;
                }

                if (hit.SelectedOverviewOrTireImage2 != null && CameraImage.HasValidWatermark(hit.SelectedOverviewOrTireImage2) is null)
                {
                    return null;
                }

                if (hit.Vehicle != null && Vehicle.HasValidWatermarkHash(hit.Vehicle) is null)
                {
                    return null;
                }

                // Make sure there is no invalid watermarks
                if (hit.SelectedOverviewOrTireImage1 != null && CameraImage.HasValidWatermark(hit.SelectedOverviewOrTireImage1) == false)
                {
                    return false;
                }

                if (hit.SelectedOverviewOrTireImage2 != null && CameraImage.HasValidWatermark(hit.SelectedOverviewOrTireImage2) == false)
                {
                    return false;
                }

                if (hit.Vehicle != null && Vehicle.HasValidWatermarkHash(hit.Vehicle) == false)
                {
                    return false;
                }

                return true;
            }

            // A mismatching hit hash returns false without looking at the images or the vehicle.
            return false;
        }

        /// <summary>
        /// Indicates whether the current <see cref="Hit "/> is equal to another <see cref="Hit "/>.
        /// </summary>
        /// <param name="pObject">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public override bool Equals(object pObject)
        {
            var o = pObject as Hit;

            if (o == null)
            {
                return false;
            }

            // Equality compares only the record and the primary vehicle; id, timestamp, user
            // action and overtime vehicle are ignored.
            return ((HitRecord == null && o.HitRecord == null)
                 || (HitRecord != null && o.HitRecord != null && HitRecord.Equals(o.HitRecord)))
                && ((m_vehicle == null && o.m_vehicle == null)
                 || (m_vehicle != null && o.m_vehicle != null && m_vehicle.Equals(o.m_vehicle)));
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="Hit "/>.</returns>
        public override int GetHashCode()
        {
            // A missing HitRecord or vehicle contributes zero to the hash code.
            return (HitRecord == null && m_vehicle == null) ? 0 : ((HitRecord?.GetHashCode() ?? 0) ^ (m_vehicle?.GetHashCode() ?? 0));
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the hit.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the hit.</returns>
        public override string ToString()
        {
            string str = string.Empty;
            if (m_vehicle != null)
            {
                str += m_vehicle + " --> ";
            }
            if (HitRecord != null)
            {
                str += HitRecord;
            }
            // Example output: "<vehicle> --> ABC123(QC)(Accepted)".
            str += "(" + m_userAction + ")";
            return str;
        }

        /// <summary>
        /// Returns null for any version other than 1; each new version needs its own branch so that
        /// existing watermarks still verify.
        /// </summary>
        internal static byte[] GetHashData(Hit hit, byte watermarkVersion)
        {
            // NOTE: If you ever need to change the algorithm, check the watermarkVersion to execute the proper algorithm

            byte[] result = null;
            if (watermarkVersion == 1)
            {
                // Serialize the data to hash
                using (var memoryStream = new MemoryStream())
                using (var serializer = new BinaryWriter(memoryStream))
                {
                    // Add the following fields to the hash computation:
                    // - hit id (Guid)
                    // - hit timestamp (string)
                    // - Plate number (string)
                    // - Plate state (string)
                    // - Overtime Guid (Guid)
                    // - Hit type (int)
                    // - User action (int)

                    serializer.Write(hit.HitId.ToByteArray());
                    // Invariant "G" format has second precision only, so timestamps that differ by
                    // less than a second hash the same.
                    serializer.Write(hit.TimeStamp.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo));
                    // BinaryWriter prefixes each string with its length, so adjacent fields cannot
                    // run into each other; a null plate or state would throw.
                    serializer.Write(hit.HitRecord.DisplayPlateNumber);
                    serializer.Write(hit.HitRecord.MatchPlateNumber);
                    serializer.Write(hit.HitRecord.PlateState);
                    serializer.Write(hit.HitRecord.VehicleOvertimeGuid.ToByteArray());
                    serializer.Write((int)hit.HitType);
                    // Enums are hashed as ints, so renumbering HitType or UserActionType breaks
                    // existing watermarks.
                    serializer.Write((int)hit.UserAction);

                    result = memoryStream.ToArray();
                }
            }

            return result;
        }

        #endregion Methods
    }
}
