/*
 * Reports the code found in the first and last OdoRfid records, translated into a label. Process
 * keeps records of that type in order, and Close looks each end's code up in the table. Unmapped
 * codes and missing records both yield "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class OdoRfidReporter : BaseNavDiagProcessor
    {
        private List<OdoRfid> msgList = new List<OdoRfid>();

        /// <summary>
        /// Codes are not contiguous: 0, 1, 2 and 255 have labels, so a code such as 3 or 254 is
        /// reported as "Unkown".
        /// </summary>
        private Dictionary<uint, string> odoRfidDico = new Dictionary<uint, string>()
        {
            {  0, "None" },
            {  1, "WheelTickSensor" },
            {  2, "CanObd2" },
            {255, "Rfid" }
        };

        private static readonly string PROP_KEY_ODORFID_BEGIN = "settings.odoRfid.begin";
        private static readonly string PROP_KEY_ODORFID_END = "settings.odoRfid.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            msgList = new List<OdoRfid>();
        }

        public override void Process()
        {
            var odoRfid = _procCtxt.ParsedRecord as OdoRfid;
            if (null == odoRfid)
                return;

            msgList.Add(odoRfid);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // Checked with ContainsKey first because the indexer throws KeyNotFoundException
                // on an unmapped code.
                var label = odoRfidDico.ContainsKey(msgList[0].odoRfid.Value) ? odoRfidDico[msgList[0].odoRfid.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_ODORFID_BEGIN, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_ODORFID_BEGIN, "Unkown");
            }

            // End comes from the last record; with one, it labels both begin and end.
            if (msgList.Count > 0)
            {
                var label = odoRfidDico.ContainsKey(msgList[msgList.Count - 1].odoRfid.Value) ? odoRfidDico[msgList[msgList.Count - 1].odoRfid.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_ODORFID_END, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_ODORFID_END, "Unkown");
            }

            base.Close();
        }
    }
}
