/*
 * Turns the unit's flat event-record response into BlobEventItem entries, reading the field array
 * four entries at a time as date, time, a hexadecimal info word and a context string. Parse
 * appends to BlobEventList while holding BlobEventListLock, and no code shown clears the list, so
 * records from successive responses accumulate.
 */
using System;
using System.Collections.Generic;
using NavigationDiagnostics.Infrastructure;


namespace NavigationDiagnostics.Models
{
    public class BlobModel: INavigationField
    {
        public bool Enabled { get; } = true;

        public List<BlobEventItem> BlobEventList = new List<BlobEventItem>();
        public readonly object BlobEventListLock = new object();

        public BlobModel()
        {
        }

        public string Uri
        {
            get
            {
                return "v1/diagnostic/blob";
            }
        }

        public void BeforeParse()
        {
        }


        public void Parse(string[] data)
        {
            lock (BlobEventListLock)
            {
                ParseData(data, BlobEventList);
            }
        }


        public string GetAggregateData()
        {
            return null;
        }


        private void ParseData(string[] data, List<BlobEventItem> blobEventList)
        {
            // A trailing group shorter than four is skipped; for example, 10 entries yield two
            // records.
            for (int index = 0; index + 4 <= data.Length; index += 4)
            {
                BlobEventItem item = new BlobEventItem();

                item.date = data[index];
                item.time = data[index + 1];

                try {
                    // The info word packs severity in bits 15-14, source in bits 13-9 and message
                    // in bits 8-0, so "4A03" gives severity 1, source 5 and message 3. A non-hex
                    // or out-of-range word reaches the catch, and all three become -1.
                    uint blobInfo = Convert.ToUInt32(data[index + 2], 16);
                    item.severity = (BlobEventSeverity)((blobInfo >> 14) & 3);
                    item.source = (BlobEventSource)((blobInfo >> 9) & 0x1f);
                    item.message = (BlobEventMessage)(blobInfo & 0x1ff);
                }
                catch(Exception) {
                    item.severity = (BlobEventSeverity)(-1);
                    item.source = (BlobEventSource)(-1);
                    item.message = (BlobEventMessage)(-1);
                }
                item.context = data[index + 3];

                blobEventList.Add(item);
            }
        }
    }
}
