/*
 * Reads per-message-type correction statistics from a response that starts with an item count
 * followed by four integers per item: type, count, CRC failures and reference station. Through
 * IWritableNavigationField the model also exposes a settable DataToWrite and POST as its Method.
 */
using System;
using System.Collections.Generic;
using NavigationDiagnostics.Infrastructure;


namespace NavigationDiagnostics.Models
{
    public class RtcmData
    {
        public int NbItems = 0;

        public class RtcmItem
        {
            public int MessageType = 0;
            public int MessageCount = 0;
            public int CrcFailed = 0;
            public int ReferenceStation = 0;
        }

        public List<RtcmItem> rtcmItems = new List<RtcmItem>();
    }


    public class RtcmModel : IWritableNavigationField
    {
        public RtcmData RtcmData { get; } = new RtcmData();

        public bool Enabled { get; } = true;

        public RtcmModel()
        {
        }

        public string Uri
        {
            get
            {
                return "v1/diagnostic/gps/rtcm";
            }
        }

        public string DataToWrite { get; set; }

        public string Method { get { return "POST"; } }


        public void BeforeParse()
        {
        }


        public void Parse(string[] data)
        {
            int parsed;
            // data[0] is read without a length check, so the array must be non-empty; a
            // non-numeric count becomes -1.
            RtcmData.NbItems = Int32.TryParse(data[0], out parsed) ? parsed : -1;
            RtcmData.rtcmItems.Clear();

            // A zero, negative or unparsable count, or too few fields (two items need 2 * 4 + 1 =
            // 9 entries), returns with rtcmItems left empty; too few fields count as unparsable, so
            // NbItems never exceeds the items held.
            if (RtcmData.NbItems <= 0)
            {
                return;
            }
            else if (data.Length < RtcmData.NbItems * 4 + 1)
            {
                RtcmData.NbItems = -1;
                return;
            }

            int index = 1;

            for (int i = 0; i < RtcmData.NbItems; i++)
            {
                // index walks the array from 1 in steps of four per item, and any field that fails
                // to parse is stored as -1.
                int messageType = Int32.TryParse(data[index++], out parsed) ? parsed : -1;
                int messageCount = Int32.TryParse(data[index++], out parsed) ? parsed : -1;
                int crcFailed = Int32.TryParse(data[index++], out parsed) ? parsed : -1;
                int referenceStation = Int32.TryParse(data[index++], out parsed) ? parsed : -1;

                RtcmData.RtcmItem rtcmItem = new RtcmData.RtcmItem
                {
                    MessageType = messageType,
                    MessageCount = messageCount,
                    CrcFailed = crcFailed,
                    ReferenceStation = referenceStation
                };

                RtcmData.rtcmItems.Add(rtcmItem);
            }
        }


        public string GetAggregateData()
        {
            return null;
        }
    }
}
