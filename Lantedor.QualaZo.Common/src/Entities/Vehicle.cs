using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lantedor.Geometry;
using Lantedor.HashAlgorithms;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.LifeCycle;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// One plate read ("vehicle"): the plate, when and where it was read, by which unit and user,
    /// its images, the zone, polygon or permit it was read in, free attributes, and the hits
    /// raised on it. A read kept only for a while carries a transient LifeTimeManager and raises
    /// Expired when its time is up.
    /// </summary>
    [Serializable]
    public class Vehicle : IExpirable, Threading.IAsyncObj
    {
        private const string AnalyticsSeparator = "\n";
        private const char AnalyticsKeyValueSeparator = '=';

        private readonly List<RecordAttribute> m_attributes = new List<RecordAttribute>();
        private readonly List<Hit> m_hits = new List<Hit>();
        [NonSerialized]
        private EventHandler m_expired;

        public Vehicle(Guid vehicleId, DateTime timeStamp, Unit unit, IUser user, ReadSourceType readSource, string plateNumber, UnitState unitState, LifeTimeManager lifeTimeManager = null)
        {
            VehicleId = vehicleId;
            TimeStamp = timeStamp;
            Unit = unit;
            User = user;
            ReadSource = readSource;
            PlateNumber = plateNumber ?? string.Empty;
            State = string.Empty;
            UnitState = unitState;
            LifeTimeManager = lifeTimeManager ?? new LifeTimeManager();
            LifeTimeManager.LifeExpired += OnLifeExpired;
            AnalyticsInfoAttributes = new RecordAttributeList();
            if (unitState != null && unitState.Position != null)
            {
                Location = unitState.Position.Location;
            }
        }

        public Vehicle(DateTime timeStamp, Unit unit, IUser user, ReadSourceType readSource, string plateNumber, UnitState unitState, LifeTimeManager lifeTimeManager = null)
            : this(Guid.NewGuid(), timeStamp, unit, user, readSource, plateNumber, unitState, lifeTimeManager)
        {
        }

        /// <summary>
        /// Copy of a read (same id, values, images and attributes; the hit list is not copied).
        /// </summary>
        public Vehicle(Vehicle vehicle)
            : this(vehicle.VehicleId, vehicle.TimeStamp, vehicle.Unit, vehicle.User, vehicle.ReadSource, vehicle.PlateNumber, vehicle.UnitState, vehicle.LifeTimeManager)
        {
            State = vehicle.State;
            Location = vehicle.Location;
            SnappedLocation = vehicle.SnappedLocation;
            Address = vehicle.Address;
            LprImage = vehicle.LprImage;
            ContextImage = vehicle.ContextImage;
            OverviewOrTireImage = vehicle.OverviewOrTireImage;
            ReadType = vehicle.ReadType;
            CameraOrientation = vehicle.CameraOrientation;
            ZoneGuid = vehicle.ZoneGuid;
            ZoneFullName = vehicle.ZoneFullName;
            ZoneColor = vehicle.ZoneColor;
            PolygonGuid = vehicle.PolygonGuid;
            PolygonFullName = vehicle.PolygonFullName;
            PermitGuid = vehicle.PermitGuid;
            PermitName = vehicle.PermitName;
            IsProtected = vehicle.IsProtected;
            NumberOfViolation = vehicle.NumberOfViolation;
            IsUploadedToCloud = vehicle.IsUploadedToCloud;
            AreTireImagesUploadedToCloud = vehicle.AreTireImagesUploadedToCloud;
            OldVehicleId = vehicle.OldVehicleId;
            CurbSenseCityId = vehicle.CurbSenseCityId;
            Watermark = vehicle.Watermark;
            FirstSeen = vehicle.FirstSeen;
            IsEdited = vehicle.IsEdited;
            GnssCorrectedTimeStampUtc = vehicle.GnssCorrectedTimeStampUtc;
            AnalyticsInfoAttributes = new RecordAttributeList(vehicle.AnalyticsInfoAttributes.ToDictionary());
            foreach (var attribute in vehicle.m_attributes)
            {
                m_attributes.Add(new RecordAttribute(attribute.Key, attribute.Value, attribute.ValueFormat, attribute.ValueType));
            }
        }

        /// <summary>A vehicle is queued for the gateway under its own kind and id.</summary>
        public Threading.AsyncType AsyncID => Threading.AsyncType.AsyncVehicle;

        public Guid VehicleId { get; set; }

        public DateTime TimeStamp { get; set; }

        public Unit Unit { get; set; }

        public IUser User { get; set; }

        public ReadSourceType ReadSource { get; set; }

        public string PlateNumber { get; set; }

        public string State { get; set; }

        public UnitState UnitState { get; set; }

        [field: NonSerialized]
        public LifeTimeManager LifeTimeManager { get; private set; }

        /// <summary>
        /// Permanent unless a transient life was given (a deserialized copy is permanent).
        /// </summary>
        public LifeStatus LifeStatus
        {
            get { return LifeTimeManager != null ? LifeTimeManager.LifeStatus : LifeStatus.Permanent; }
        }

        /// <summary>
        /// Longitude (X) and latitude (Y) of the read.
        /// </summary>
        public Point2D? Location { get; set; }

        /// <summary>
        /// Location moved onto the street network, when known.
        /// </summary>
        public Point2D? SnappedLocation { get; set; }

        public Address Address { get; set; }

        public CameraImage LprImage { get; set; }

        public CameraImage ContextImage { get; set; }

        public CameraImage OverviewOrTireImage { get; set; }

        public ReadType ReadType { get; set; }

        public CameraOrientationType CameraOrientation { get; set; }

        public Guid ZoneGuid { get; set; }

        public string ZoneFullName { get; set; }

        public int ZoneColor { get; set; }

        /// <summary>
        /// ZoneColor (ARGB) as a WPF colour.
        /// </summary>
        public System.Windows.Media.Color ZoneColorWPF
        {
            get
            {
                return System.Windows.Media.Color.FromArgb((byte)(ZoneColor >> 24), (byte)(ZoneColor >> 16), (byte)(ZoneColor >> 8), (byte)ZoneColor);
            }
        }

        /// <summary>
        /// The first read of the same plate, when this read is a later sighting.
        /// </summary>
        public Vehicle FirstSeen { get; set; }

        public Guid PolygonGuid { get; set; }

        public string PolygonFullName { get; set; }

        public Guid PermitGuid { get; set; }

        public string PermitName { get; set; }

        public bool IsManualEntry
        {
            get { return ReadSource == ReadSourceType.Manual || ReadSource == ReadSourceType.MobileKeyboard || ReadSource == ReadSourceType.HandheldKeyboard; }
        }

        public bool IsProtected { get; set; }

        public int NumberOfViolation { get; set; }

        /// <summary>
        /// True once a user changed the read (plate, state or overtime).
        /// </summary>
        public bool IsEdited { get; set; }

        /// <summary>
        /// Time of the read corrected with the GNSS clock; DateTime.MinValue when not known.
        /// </summary>
        public DateTime GnssCorrectedTimeStampUtc { get; set; } = DateTime.MinValue;

        /// <summary>
        /// True when the read came from another unit through the read sharing ("hide_shared" attribute).
        /// </summary>
        public bool IsSharedRead
        {
            get { return IsAttributeKeyPresent("hide_shared"); }
        }

        public bool IsUploadedToCloud { get; set; }

        public bool AreTireImagesUploadedToCloud { get; set; }

        public Guid? OldVehicleId { get; set; }

        public int? CurbSenseCityId { get; set; }

        public byte[] Watermark { get; set; }

        /// <summary>
        /// Attributes of the read.
        /// </summary>
        public RecordAttributeList Attributes
        {
            get { return new RecordAttributeList(m_attributes); }
        }

        /// <summary>
        /// Attributes given by the video analytics of the camera.
        /// </summary>
        public RecordAttributeList AnalyticsInfoAttributes { get; set; }

        /// <summary>
        /// The hits raised on this read.
        /// </summary>
        public IList<Hit> Hits
        {
            get { lock (m_hits) { return m_hits.ToList(); } }
            set { lock (m_hits) { m_hits.Clear(); m_hits.AddRange(value ?? Enumerable.Empty<Hit>()); } }
        }

        /// <summary>
        /// Text naming the read in logs.
        /// </summary>
        public string Identifier
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:O}", VehicleId, PlateNumber, TimeStamp); }
        }

        public bool IsExpired
        {
            get { return LifeTimeManager != null && LifeTimeManager.IsLifeExpired; }
        }

        public event EventHandler Expired
        {
            add { m_expired += value; }
            remove { m_expired -= value; }
        }

        /// <summary>
        /// Registers a hit raised on this read (once).
        /// </summary>
        public void AddHit(Hit hit)
        {
            lock (m_hits)
            {
                if (hit != null && !m_hits.Contains(hit))
                {
                    m_hits.Add(hit);
                }
            }
        }

        /// <summary>
        /// Key identifying the plate: number and state in upper case.
        /// </summary>
        public string PlateKey()
        {
            return (PlateNumber ?? string.Empty).ToUpperInvariant() + "|" + (State ?? string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// Confidence of the plate read from the "ConfidenceScore" analytics attribute, when given.
        /// </summary>
        public float? ConfidenceScore()
        {
            var text = AnalyticsInfoAttributes != null ? AnalyticsInfoAttributes["ConfidenceScore"] : null;
            float score;
            return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out score) ? score : (float?)null;
        }

        public bool IsAttributeKeyPresent(string key)
        {
            lock (m_attributes)
            {
                return m_attributes.Any(a => a.Key == key);
            }
        }

        public void AddOrReplaceAttribute(RecordAttribute attribute)
        {
            lock (m_attributes)
            {
                m_attributes.RemoveAll(a => a.Key == attribute.Key);
                m_attributes.Add(attribute);
            }
        }

        public Vehicle AddAttributes(IEnumerable<RecordAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                AddOrReplaceAttribute(attribute);
            }
            return this;
        }

        /// <summary>
        /// Value of the attribute with the given key; null when the read does not have it.
        /// </summary>
        public string this[string key]
        {
            get
            {
                lock (m_attributes)
                {
                    var attribute = m_attributes.FirstOrDefault(a => a.Key == key);
                    return attribute != null ? attribute.Value : null;
                }
            }
        }

        /// <summary>
        /// Throws when the read came from another unit through the read sharing: such a read
        /// cannot be changed here.
        /// </summary>
        public void CheckForSharedRead()
        {
            if (IsSharedRead)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The read {0} is shared by another unit and cannot be modified.", Identifier));
            }
        }

        public bool RemoveAttribute(string key)
        {
            lock (m_attributes)
            {
                return m_attributes.RemoveAll(a => a.Key == key) > 0;
            }
        }

        /// <summary>
        /// Records the permit the read was taken under.
        /// </summary>
        public Vehicle AddPermitAttributes(Permit permit)
        {
            PermitGuid = permit.UniqueId;
            PermitName = permit.Name;
            return this;
        }

        /// <summary>
        /// Records the polygon the read was taken in.
        /// </summary>
        public Vehicle AddPolygonAttributes(NamedPolygon2D polygon)
        {
            PolygonGuid = polygon.UniqueId;
            PolygonFullName = polygon.Name;
            return this;
        }

        /// <summary>
        /// Records the zone the read was taken in, with its colour.
        /// </summary>
        public Vehicle AddZoneAttributes(Zone zone)
        {
            ZoneGuid = zone.UniqueId;
            ZoneFullName = zone.Name;
            ZoneColor = zone.ColorArgb;
            return this;
        }

        /// <summary>
        /// Records the inventory (MLPI) location of the read: its lot as the zone and its
        /// location as the polygon.
        /// </summary>
        public Vehicle AddMlpiAttributes(MlpiLocation location)
        {
            if (location.MlpiParent != null)
            {
                ZoneGuid = location.MlpiParent.UniqueId;
                ZoneFullName = location.MlpiParent.Name;
            }
            PolygonGuid = location.UniqueId;
            PolygonFullName = location.Name;
            return this;
        }

        /// <summary>
        /// Writes the analytics attributes as "key=value" lines.
        /// </summary>
        public string SerializeAnalyticsInfoAttributes()
        {
            return SerializeAnalyticsInfoAttributes(AnalyticsInfoAttributes);
        }

        /// <summary>
        /// Writes the given analytics attributes as "key=value" lines; empty for null.
        /// </summary>
        public static string SerializeAnalyticsInfoAttributes(IEnumerable<RecordAttribute> attributes)
        {
            if (attributes == null)
            {
                return string.Empty;
            }
            return string.Join(AnalyticsSeparator, attributes.Select(a => a.Key + AnalyticsKeyValueSeparator + a.Value));
        }

        /// <summary>
        /// Reads analytics attributes written by SerializeAnalyticsInfoAttributes; empty for null
        /// or empty text.
        /// </summary>
        public static RecordAttributeList DeserializeAnalyticsInfoAttributes(string text)
        {
            var attributes = new List<RecordAttribute>();
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var line in text.Split(new[] { AnalyticsSeparator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var index = line.IndexOf(AnalyticsKeyValueSeparator);
                    if (index > 0)
                    {
                        attributes.Add(new RecordAttribute(line.Substring(0, index), line.Substring(index + 1)));
                    }
                }
            }
            return new RecordAttributeList(attributes);
        }

        /// <summary>
        /// SHA-256 of the read's identity (id, time, plate, state) followed by the version byte;
        /// null for a null read or an unknown version.
        /// </summary>
        public static byte[] ComputeWatermark(Vehicle vehicle, byte watermarkVersion)
        {
            var data = vehicle == null ? null : GetHashData(vehicle, watermarkVersion);
            if (data == null)
            {
                return null;
            }
            IHash hashAlgorithm = new SHA256();
            var hash = hashAlgorithm.ComputeHash(data);
            var result = new byte[hash.Length + 1];
            hash.CopyTo(result, 0);
            result[result.Length - 1] = watermarkVersion;
            return result;
        }

        /// <summary>
        /// Null when the read has no watermark (cannot be judged), otherwise whether it matches.
        /// </summary>
        public static bool? HasValidWatermarkHash(Vehicle vehicle)
        {
            if (vehicle == null || vehicle.Watermark == null || vehicle.Watermark.Length == 0)
            {
                return null;
            }
            var version = vehicle.Watermark[vehicle.Watermark.Length - 1];
            var hash = new byte[vehicle.Watermark.Length - 1];
            Array.Copy(vehicle.Watermark, hash, hash.Length);
            IHash hashAlgorithm = new SHA256();
            return hashAlgorithm.VerifyHash(GetHashData(vehicle, version), hash);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Vehicle;
            return other != null && other.VehicleId == VehicleId;
        }

        public override int GetHashCode()
        {
            return VehicleId.GetHashCode();
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(State) ? PlateNumber : PlateNumber + "(" + State + ")";
        }

        private static byte[] GetHashData(Vehicle vehicle, byte watermarkVersion)
        {
            if (watermarkVersion != 1)
            {
                return null;
            }
            using (var memoryStream = new MemoryStream())
            using (var writer = new BinaryWriter(memoryStream, Encoding.UTF8))
            {
                writer.Write(vehicle.VehicleId.ToByteArray());
                writer.Write(vehicle.TimeStamp.ToString("G", DateTimeFormatInfo.InvariantInfo));
                writer.Write(vehicle.PlateNumber ?? string.Empty);
                writer.Write(vehicle.State ?? string.Empty);
                writer.Flush();
                return memoryStream.ToArray();
            }
        }

        private void OnLifeExpired(object sender, EventArgs e)
        {
            m_expired?.Invoke(this, EventArgs.Empty);
        }
    }
}
