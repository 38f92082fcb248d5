/*
 * Holds event log entries, each with a date and time kept as text, an optional event id and a
 * context string, collected in a list that BlobData owns.
 */
using System;
using System.Collections.Generic;

namespace RecordingAnalyzer.NavDiag.Data
{
    public class BlobItem
    {
        public BlobItem()
        {
            
        }
        public String date { get; set; }
        public String time { get; set; }
        public uint? eventId { get; set; }
        public String context { get; set; }
    }

    public class BlobData
    {
        public BlobData()
        {
        }

        public List<BlobItem> BlobList { get; } = new List<BlobItem>();
    }
}
