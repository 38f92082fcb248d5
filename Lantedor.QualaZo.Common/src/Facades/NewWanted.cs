namespace Lantedor.QualaZo.Common.Facades
{
    using System;

    /// <summary>
    /// Represents an entry into a hotlist.
    /// </summary>
    public sealed class NewWanted : ICloneable
    {
        #region Public Properties

        /// <summary>
        /// Gets/sets the expiration duration, in seconds, of the wanted. This property is used to override the server defined value.
        /// </summary>
        /// <remarks>If not used or value is <see cref="int.MinValue"/>, the server configured hits duration will be used.</remarks>
        public int ExpirationDuration { get; set; }

        /// <summary>
        /// Gets the identifier of the hotlist entry.
        /// </summary>
        /// <remarks>
        /// If set to <see cref="Guid.Empty"/>, the server will keep track of the most recent edit for each plate. To prevent this,
        /// set a new and unique hotlist entry identifier.
        /// </remarks>
        public Guid HotlistEntryId { get; private set; }

        /// <summary>
        /// Gets the identifier of the hotlist into which the entry belongs.
        /// </summary>
        public Guid HotlistId { get; private set; }

        /// <summary>
        /// Gets/sets the update event associated with this wanted. (Used to trigger an update event).
        /// </summary>
        public object HotlistRecord { get; set; }

        /// <summary>
        /// Gets the time at which the hit occured.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Gets the identifier of the user that created this wanted.
        /// </summary>
        public Guid UserId { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NewWanted"/> class.
        /// </summary>
        /// <param name="hotlistId">The unique identifier of the hotlist.</param>
        /// <param name="timeStamp">The timestamp for the hit.</param>
        /// <param name="userId">The unique identifier of the user that created the hit.</param>
        public NewWanted(Guid hotlistId, DateTime timeStamp, Guid userId)
        {
            HotlistId = hotlistId;
            TimeStamp = timeStamp;
            UserId = userId;
            // Guid.Empty is kept on purpose here. Assigning a fresh Guid would change how the
            // server groups edits per plate.
            HotlistEntryId = Guid.Empty;
            // int.MinValue is the marker for "no override", so 0 is a real duration of zero
            // seconds and does not mean "use the server value". Both constructors must keep this
            // default.
            ExpirationDuration = int.MinValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewWanted"/> class.
        /// </summary>
        /// <param name="hotlistId">The unique identifier of the hotlist.</param>
        /// <param name="hotlistEntryId">The unique identifier of the entry (can be <see cref="Guid.Empty"/></param>
        /// <param name="timeStamp">The timestamp for the hit.</param>
        /// <param name="userId">The unique identifier of the user that created the hit.</param>
        public NewWanted(Guid hotlistId, Guid hotlistEntryId, DateTime timeStamp, Guid userId)
        {
            HotlistId = hotlistId;
            TimeStamp = timeStamp;
            UserId = userId;
            HotlistEntryId = hotlistEntryId;
            ExpirationDuration = int.MinValue;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Generates a clone of this <see cref="NewWanted"/>
        /// </summary>
        /// <returns>A clone of this <see cref="NewWanted"/></returns>
        public object Clone()
        {
            // Only an ICloneable record gets a copy of its own. Any other non-null HotlistRecord
            // becomes null in the clone and is not shared by reference.
            var cloneableRecord = HotlistRecord as ICloneable;
            // The four-argument constructor is used so that HotlistEntryId is carried over. The
            // three-argument one would reset it to Guid.Empty.
            return new NewWanted(HotlistId, HotlistEntryId, TimeStamp, UserId)
            {
                ExpirationDuration = ExpirationDuration,
                HotlistRecord = cloneableRecord != null ? cloneableRecord.Clone() : null
            };
        }

        #endregion Public Methods
    }
}
