using System;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Matches read id with their timestamp.
    /// </summary>
    internal sealed class SharedOvertimeRead
    {
        /// <summary>
        /// Gets the read id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Gets the zone name.
        /// </summary>
        public string ZoneName { get; private set; }

        /// <summary>
        /// Initializes an instance of <see cref="SharedOvertimeRead"/> class with the specified parameters.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <param name="timestamp">The read timestamp.</param>
        /// <param name="zoneName">The zone/overtime rule name.</param>
        public SharedOvertimeRead(Guid readId, DateTime timestamp, string zoneName)
        {
            // An empty zone name is rejected, but the timestamp is not checked, so
            // DateTime.MinValue is accepted.
            Guard.NotEmptyGuid(readId, nameof(readId));
            Guard.ArgumentNotNullOrEmptyString(zoneName, nameof(zoneName));

            Id = readId;
            Timestamp = timestamp;
            ZoneName = zoneName;
        }
    }

    /// <summary>
    /// Represents a shared read.
    /// </summary>
    internal sealed class SharedRead
    {
        /// <summary>
        /// Gets the id of the read.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets a flag indicating if the read is new.
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// The constructor is private; use BuildNewSharedRead or BuildUpdatedSharedRead, which both
        /// refuse an empty id.
        /// </summary>
        private SharedRead(Guid readId, bool isNew)
        {
            Id = readId;
            IsNew = isNew;
        }

        /// <summary>
        /// Builds a new <see cref="SharedRead"/> object for new read.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <returns>A new SharedRead object.</returns>
        public static SharedRead BuildNewSharedRead(Guid readId)
        {
            // IsNew is true for new reads and false for updated ones; the id rules are the same
            // for both.
            Guard.NotEmptyGuid(readId, nameof(readId));
            return new SharedRead(readId, true);
        }

        /// <summary>
        /// Builds a new <see cref="SharedRead"/> object for an updated read.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <returns>A new SharedRead object.</returns>
        public static SharedRead BuildUpdatedSharedRead(Guid readId)
        {
            Guard.NotEmptyGuid(readId, nameof(readId));
            return new SharedRead(readId, false);
        }
    }

    /// <summary>
    /// Represents a read and its associated odometer range from which the tire images were captured.
    /// </summary>
    internal sealed class SharedTireImages
    {
        /// <summary>
        /// Starting odometer for shared tire images.
        /// </summary>
        public double FromOdometry { get; private set; }

        /// <summary>
        /// Id of the read.
        /// </summary>
        public Guid ReadId { get; private set; }

        /// <summary>
        /// Ending odometer for shared tire images.
        /// </summary>
        public double ToOdometry { get; private set; }

        /// <summary>
        /// Indicates if this read tire images is being reuploaded.
        /// </summary>
        public bool IsResumed { get; private set; }

        /// <summary>
        /// The range must satisfy 0 &lt;= from &lt;= to; an empty range such as from 12.5, to 12.5
        /// is allowed.
        /// </summary>
        public SharedTireImages(Guid readId, double fromOdometry, double toOdometry, bool isResumed = false)
        {
            Guard.NotEmptyGuid(readId, nameof(readId));

            if (fromOdometry < 0) throw new ArgumentOutOfRangeException(nameof(fromOdometry), "The odometry must be equal or greater than 0.");
            if (toOdometry < 0) throw new ArgumentOutOfRangeException(nameof(toOdometry), "The odometry must be equal or greater than 0.");
            // Equal values pass even though the message says greater.
            if (toOdometry < fromOdometry) throw new ArgumentException("The ToOdometry parameter must be greater than the FromOdometry parameter.", nameof(toOdometry));

            ReadId = readId;
            FromOdometry = fromOdometry;
            ToOdometry = toOdometry;
            IsResumed = isResumed;
        }
    }
}
