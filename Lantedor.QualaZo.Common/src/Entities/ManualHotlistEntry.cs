using System;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Class representing a record that was defined in a manual hotlist
    /// </summary>
    [Serializable]
    public sealed class ManualHotlistEntry : IEquatable<ManualHotlistEntry>
    {
        #region Fields

        private readonly HotlistRecord m_hotlistRecord;

        private readonly Guid m_manualHotlistEntryId;

        private readonly DateTime m_timeStamp;

        private readonly IUser m_user;

        #endregion

        #region Properties

        /// <summary>
        /// Comment associated to enforcement
        /// </summary>
        public string Comment
        {
            get
            {
                // Entries built without a record read an empty comment and ignore writes instead
                // of throwing.
                if (m_hotlistRecord == null) return string.Empty;
                HotlistRecordAttribute commentAttribute = m_hotlistRecord.GetAttributeByKey("Comment");
                return commentAttribute != null ? commentAttribute.Value : string.Empty;
            }
            set
            {
                if (m_hotlistRecord == null) return;
                // Stored as a "Comment" attribute on the record, so it travels with the record and
                // replaces any earlier one.
                m_hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("Comment", value));
            }
        }

        /// <summary>
        /// Expiration in days
        /// </summary>
        public int ExpirationInDays { get; set; }

        /// <summary>
        /// Hotlist record
        /// </summary>
        public HotlistRecord HotlistRecord
        {
            get { return m_hotlistRecord; }
        }

        /// <summary>
        /// Unique identifier
        /// </summary>
        public Guid ManualHotlistEntryId
        {
            get { return m_manualHotlistEntryId; }
        }

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
        }

        /// <summary>
        /// User who added the entry
        /// </summary>
        public IUser User
        {
            get { return m_user; }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pTimeStamp">Time stamp of this manual hotlist</param>
        /// <param name="pHotlistRecord">Hotlist record associated with this entry</param>
        /// <param name="pUser">User that created the manual hotlist</param>
        public ManualHotlistEntry(DateTime pTimeStamp, HotlistRecord pHotlistRecord, IUser pUser)
            : this(Guid.NewGuid(), pTimeStamp, pHotlistRecord, pUser)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pManualHotlistEntryId">Manual hotlist id</param>
        /// <param name="pTimeStamp">Time stamp of this manual hotlist</param>
        /// <param name="pHotlistRecord">Hotlist record associated with this entry</param>
        /// <param name="pUser">User that created the manual hotlist</param>
        public ManualHotlistEntry(Guid pManualHotlistEntryId, DateTime pTimeStamp, HotlistRecord pHotlistRecord,
            IUser pUser)
        {
            m_manualHotlistEntryId = pManualHotlistEntryId;
            m_timeStamp = pTimeStamp;
            m_hotlistRecord = pHotlistRecord;
            m_user = pUser;
            // -1 is the default for entries whose expiration is never set.
            ExpirationInDays = -1;
        }

        /// <summary>
        /// Tells if the manual hotlist entry is the same
        /// Called while deserializing.
        /// </summary>
        public bool Equals(ManualHotlistEntry pManualHotlistEntry)
        {
            // Identity is the hotlist record alone; ManualHotlistEntryId, timestamp and user are
            // ignored, so two entries with equal records are duplicates. An entry with a null
            // record throws here.
            return pManualHotlistEntry != null && m_hotlistRecord.Equals(pManualHotlistEntry.m_hotlistRecord);
        }

        /// <summary>
        /// Tells if the manual hotlist entry is the same
        /// Called while deserializing.
        /// </summary>
        public override bool Equals(Object pObject)
        {
            var manualHotlistEntry = pObject as ManualHotlistEntry;
            return Equals(manualHotlistEntry);
        }

        /// <summary>
        /// Hash code
        /// </summary>
        public override int GetHashCode()
        {
            // Kept consistent with Equals by hashing the record only; throws when the record is
            // null.
            return m_hotlistRecord.GetHashCode();
        }

        /// <summary>
        /// To string method
        /// </summary>
        public override string ToString()
        {
            return m_hotlistRecord != null ? m_hotlistRecord.ToString() : string.Empty;
        }
    }
}
