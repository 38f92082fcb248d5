namespace Lantedor.QualaZo.Common.Facades
{
    using System;

    /// <summary>
    /// Provides context information for the <see cref="Session.TooManyReadForMobileLpr"/> event.
    /// </summary>
    public sealed class MlpiTooManyReadsEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// The amount of reads currently saved on this space / lot.
        /// </summary>
        public int CurrentReadCount { get; private set; }
        /// <summary>
        /// The unique identifier of the mobile lpi space.
        /// </summary>
        public Guid RowId { get; private set; }
        /// <summary>
        /// The name of the mobile lpi space.
        /// </summary>
        public string RowName { get; private set; }
        /// <summary>
        /// The amount of spaces / reads allowed
        /// </summary>
        public int SpaceCountLimit { get; private set; }
        /// <summary>
        /// The unique identifier of the mobile lpi zone.
        /// </summary>
        public Guid ZoneId { get; private set; }
        /// <summary>
        /// The name of the mobile lpi zone.
        /// </summary>
        public string ZoneName { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MlpiTooManyReadsEventArgs"/> class.
        /// </summary>
        /// <param name="zoneId">The unique identifier of the mobile lpi zone.</param>
        /// <param name="zoneName">The name of the mobile lpi zone.</param>
        /// <param name="rowId">The unique identifier of the mobile lpi space.</param>
        /// <param name="rowName">The name of the mobile lpi space.</param>
        /// <param name="spaceCountLimit">The amount of spaces / reads allowed.</param>
        /// <param name="currentReadCount">The amount of reads currently saved on this space / lot.</param>
        public MlpiTooManyReadsEventArgs(Guid zoneId, string zoneName, Guid rowId, string rowName, int spaceCountLimit, int currentReadCount)
        {
            // The values are stored as given, with no check that CurrentReadCount exceeds
            // SpaceCountLimit. A limit of 10 with 12 reads arrives exactly as passed. Handlers
            // must not assume the counts are non-negative or ordered.
            CurrentReadCount = currentReadCount;
            RowId = rowId;
            // RowName and ZoneName may be null, because the constructor passes them through
            // without substituting an empty string.
            RowName = rowName;
            SpaceCountLimit = spaceCountLimit;
            ZoneId = zoneId;
            ZoneName = zoneName;
        }

        #endregion Constructors
    }
}
