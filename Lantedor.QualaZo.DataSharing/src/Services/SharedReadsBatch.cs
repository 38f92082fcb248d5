using System;
using System.Collections.Generic;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing.Services
{
    /// <summary>
    ///  Reads batch class. Holds the meta data of "vehicles".
    /// </summary>
    public sealed class SharedReadsBatch
    {
        #region Properties

        /// <summary>
        /// Gets the continuation token, used to query the remaining reads.
        /// </summary>
        public string ContinuationToken { get; private set; }

        /// <summary>
        /// Gets a value indicating whether more reads are available after this batch.
        /// </summary>
        public bool HasMoreReads { get; private set; }

        /// <summary>
        /// Gets the timestamp of the last read inside this batch.
        /// </summary>
        public DateTime LastModified { get; private set; }

        /// <summary>
        /// Gets the collection of vehicle.
        /// </summary>
        public ICollection<Vehicle> Vehicles { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SharedReadBatch class.
        /// </summary>
        public SharedReadsBatch()
        {
            // Starts empty with no token, so HasMoreReads stays false and paging stops after this
            // batch.
            Vehicles = new List<Vehicle>();
            LastModified = DateTime.MinValue;
            ContinuationToken = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the SharedReadBatch class.
        /// </summary>
        /// <param name="vehicles">The collection containing the reads.</param>
        /// <param name="continuationToken">The continuation token.</param>
        /// <param name="lastModified">Timestamp of the last read in the batch.</param>
        public SharedReadsBatch(ICollection<Vehicle> vehicles, string continuationToken, DateTime lastModified)
        {
            Guard.ArgumentNotNull(vehicles, nameof(vehicles));

            // Kind must be Utc; Local or Unspecified values are rejected so LastModified can be
            // compared across sites without a timezone shift.
            if (lastModified.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("The LastModified timestamp must be specified in the UTC timezone.");
            }

            Vehicles = vehicles;
            ContinuationToken = continuationToken;
            // A null, empty or whitespace-only token means the service has no further page, e.g.
            // "" gives HasMoreReads false.
            HasMoreReads = !string.IsNullOrWhiteSpace(continuationToken);
            LastModified = lastModified;
        }

        #endregion
    }
}
