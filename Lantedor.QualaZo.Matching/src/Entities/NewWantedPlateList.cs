/*
 * Keeps its own list of every HotlistRecord added, next to the matcher managed by the base
 * PlateList. Records equal under CompareTo are rejected as duplicates. Deleting a record, or
 * stripping categories and attributes, rebuilds the matcher: BeginUpdate is called, every kept
 * record is re-added through AddPlateListRecord, and EndUpdate is called. Every access to the list
 * happens under m_recordsSyncRoot.
 */
using System.Linq;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    internal sealed class NewWantedPlateList : PlateList
    {
        private readonly object m_recordsSyncRoot = new object();
        
        // Simple matcher can't remove from a static matcher data so we need to keep track of the plate 
        // records to rebuilt the data when a record is deleted/removed/modified from the new wanted list.
        private readonly System.Collections.Generic.List<HotlistRecord> m_newWantedRecords;

        public NewWantedPlateList(PlateListVersion version) : base(version)
        {
            m_newWantedRecords = new System.Collections.Generic.List<HotlistRecord>();
        }

        protected override void Dispose(bool disposing)
        {
            if (!Disposed && disposing)
            {
                m_newWantedRecords.Clear();
            }

            base.Dispose(disposing);
        }

        public override bool AddPlateListRecord(HotlistRecord plateListRecord)
        {
            lock (m_recordsSyncRoot)
            {
                // Duplicates are found with CompareTo, not reference equality.
                var alreadyHasPlateRecord = m_newWantedRecords.Any(r => r.CompareTo(plateListRecord) == 0);
                if (alreadyHasPlateRecord)
                {
                    Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0,
                    "Hotlist record for plate {0} {1} will not be added to the NewWanted plate list because it is already in the records.",
                    plateListRecord.PlateNumber, plateListRecord.PlateState);
                    
                    return false;
                }
                
                m_newWantedRecords.Add(plateListRecord);
                return base.AddPlateListRecord(plateListRecord);
            }
        }

        public override bool DeletePlateListRecord(HotlistRecord plateListRecord)
        {
            lock (m_recordsSyncRoot)
            {
                // The base DeletePlateListRecord is never called here. The first equal record is
                // removed from the list, and the matcher is rebuilt from what remains.
                var record = m_newWantedRecords.FirstOrDefault(r => r.CompareTo(plateListRecord) == 0);
                if (record == null)
                {
                    return false;
                }

                m_newWantedRecords.Remove(record);
                ReloadMatcher();
                return true;
            }
        }
        
        /// <summary>
        /// Clears any category not in the settings. It removes every attribute except Comment,
        /// hide_hotlistGuid, ExpiryDate and the configured manual-entry keys, and rebuilds the
        /// matcher only if something changed.
        /// </summary>
        public void RemoveUnusedAttributes(HotlistSettingsXml hotlistSettings)
        {
            lock (m_recordsSyncRoot)
            {
                var shouldUpdateMatcher = false;
                foreach (var record in m_newWantedRecords)
                {
                    if (!hotlistSettings.HotlistCategories.Contains(record.Category))
                    {
                        record.Category = string.Empty;
                        shouldUpdateMatcher = true;
                    }
                    
                    // The attributes are copied with ToList first, so RemoveAttribute does not
                    // change the sequence being iterated.
                    foreach (HotlistRecordAttribute attribute in record.Cast<HotlistRecordAttribute>().ToList())
                    {
                        if (attribute.Key == "Comment" ||
                            attribute.Key == "hide_hotlistGuid" ||
                            hotlistSettings.HotlistManualEntryAttributes.Contains(attribute.Key) ||
                            "ExpiryDate" == attribute.Key)
                        {
                            continue;
                        }

                        record.RemoveAttribute(attribute.Key);
                        shouldUpdateMatcher = true;
                    }
                }

                if (!shouldUpdateMatcher)
                {
                    return;
                }

                ReloadMatcher();
            }
        }

        /// <summary>
        /// Callers already hold m_recordsSyncRoot, and the inner lock re-enters on the same thread.
        /// The list is copied and then cleared, so the duplicate check in AddPlateListRecord passes
        /// for each re-added record. EndUpdate runs even if an add throws.
        /// </summary>
        private void ReloadMatcher()
        {
            BeginUpdate(Version, m_newWantedRecords.Count);

            try
            {
                lock (m_recordsSyncRoot)
                {
                    System.Collections.Generic.IList<HotlistRecord> records =
                        new System.Collections.Generic.List<HotlistRecord>(m_newWantedRecords);

                    m_newWantedRecords.Clear();
                    foreach (var plateListRecord in records)
                    {
                        AddPlateListRecord(plateListRecord);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }
    }
}
