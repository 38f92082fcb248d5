/*
 * Makes a copy of a Read. The constructor copies the source read's fields one at a time, starts
 * with an empty hit list, and keeps only the count of the source's non-covert hits. Equality and
 * hashing go by Id alone.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Lightweight read.
    /// </summary>
    public sealed class LightRead : Read
    {
        /// <summary>
        /// Get the amount of hits attached to this read.
        /// </summary>
        public int AssociatedHitCount { get; private set; }

        /// <summary>
        /// Copy constructor from full read.
        /// </summary>
        /// <param name="read">Original read.</param>
        public LightRead(Read read)
            : base(read.LifeTimeManager)
        {
            this.Address = read.Address;
            // The source's hits are not carried over. AssociatedHitCount, set below, keeps only
            // their count.
            this.Hits = new List<Hit>();
            this.CameraOrientation = read.CameraOrientation;
            this.Id = read.Id;
            this.IsManualEntry = read.IsManualEntry;
            this.Location = read.Location;
            // A timestamp of kind Unspecified is relabelled as Local without shifting its clock
            // value. For example, 10:00 Unspecified becomes 10:00 Local. Utc and Local timestamps
            // pass through unchanged.
            this.Timestamp = read.Timestamp.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(read.Timestamp, DateTimeKind.Local) : read.Timestamp;
            this.Metadata = read.Metadata;
            this.VideoAnalyticsMetadata = read.VideoAnalyticsMetadata;
            this.PatrollerHeading = read.PatrollerHeading;
            this.PatrollerSpeed = read.PatrollerSpeed;
            this.PlateNumber = read.PlateNumber;
            this.PlateState = read.PlateState;
            this.NumberOfViolation = read.NumberOfViolation;
            this.PermitGuid = read.PermitGuid;
            this.PermitName = read.PermitName;
            this.PolygonFullName = read.PolygonFullName;
            this.PolygonGuid = read.PolygonGuid;
            this.ReadType = read.ReadType;
            this.UserName = read.UserName;
            this.UserId = read.UserId;
            this.ZoneColorWPF = read.ZoneColorWPF;
            this.ZoneFullname = read.ZoneFullname;
            this.ZoneGuid = read.ZoneGuid;
            this.PlateImage = read.PlateImage;
            this.ContextImage = read.ContextImage;
            this.UnitState = read.UnitState;
            this.VideoAnalyticsMetadata = read.VideoAnalyticsMetadata;
            this.CurbSenseCityId = read.CurbSenseCityId;
            this.AssociatedHitCount = read.NonCovertHitCount; // Hit count excludes covered hits.
        }

        /// <see cref="System.IEquatable&lt;T&gt;.Equals(T)"/>
        public bool Equals(LightRead other)
        {
            if (other == null)
            {
                return false;
            }

            // The same instance returns true at once. Two distinct reads are equal when their Ids
            // match, whatever their other fields hold.
            if (!ReferenceEquals(this, other))
            {
                return other.Id.Equals(Id);
            }

            return true;
        }

        /// <see cref="System.Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // The hash depends only on Id, so reads that Equals treats as equal give the same
            // hash.
            return Id.GetHashCode();
        }
    }
}
