using Lantedor.QualaZo.Common.Entities;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// Interface to the manual hotlist entry reader.
    /// </summary>
    public interface IManualHotlistEntryReader
    {
        /// <summary>
        /// Read a ManualHotlistEntry from the database.
        /// </summary>
        /// <param name="pManualHotlistEntryId">the manual hotlist entry guid</param>
        /// <returns>a manual hotlist entry or null.</returns>
        ManualHotlistEntry ReadManualHotlistEntry(Guid pManualHotlistEntryId);

        /// <summary>
        /// Returns true if manual hotlist entry exists in the database.
        /// </summary>
        /// <param name="pManualHotlistEntry">the manual entry</param>
        /// <returns>True if it exists, or false if not.</returns>
        bool ManualHotlistEntryExists(ManualHotlistEntry pManualHotlistEntry);

        /// <summary>
        /// Search all manual hotlist entries that are still valid.
        /// </summary>
        /// <returns>a List of manual hotlist entry guids</returns>
        List<Guid> SearchAllManualHotlistEntries();
    }
}
