/*
 * Holds optional criteria for choosing reads: upload state, evidence upload state and a date-time
 * range. A null value leaves that criterion unset.
 */
using System;

namespace Lantedor.QualaZo.CurbSense.ValueObjects.Filters
{
    public class ReadFilter
    {
        /// <summary>
        /// All criteria are null, so HasFilterSet is false.
        /// </summary>
        public static readonly ReadFilter None = new ReadFilter();
        /// <summary>
        /// Only Uploaded is set, to false.
        /// </summary>
        public static readonly ReadFilter NotUploaded = new ReadFilter(false, null, null);

        public ReadFilter()
        {
        }

        public ReadFilter(bool? uploaded, bool? evidencesUploaded = null, DateTime? minimumDateTime = null,
            DateTime? maximumDateTime = null)
        {
            Uploaded = uploaded;
            EvidencesUploaded = evidencesUploaded;
            MinimumDateTime = minimumDateTime;
            MaximumDateTime = maximumDateTime;
        }

        public bool? EvidencesUploaded { get; }
        /// <summary>
        /// True when any of the four criteria has a value. It is false for None and true for
        /// NotUploaded.
        /// </summary>
        public bool HasFilterSet => Uploaded.HasValue || MaximumDateTime.HasValue || MinimumDateTime.HasValue || EvidencesUploaded.HasValue;
        public DateTime? MaximumDateTime { get; }
        public DateTime? MinimumDateTime { get; }
        public bool? Uploaded { get; }
    }
}
