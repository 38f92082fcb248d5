/*
 * Reports the odometer hysteresis of the first and last OdoHysteresis records as plain text.
 * Process stores each record of that type in order, and Close writes both keys from the list. No
 * record at all gives "Unkown" for both.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class OdoHysteresisReporter : BaseNavDiagProcessor
    {
        private List<OdoHysteresis> msgList = new List<OdoHysteresis>();

        private static readonly string PROP_KEY_ODOHIST_BEGIN = "settings.odoHysteresis.begin";
        private static readonly string PROP_KEY_ODOHIST_END = "settings.odoHysteresis.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Emptied on each Initialize so earlier runs are not reported.
            msgList = new List<OdoHysteresis>();
        }

        public override void Process()
        {
            var hist = _procCtxt.ParsedRecord as OdoHysteresis;
            if (null == hist)
                return;

            msgList.Add(hist);
        }

        public override void Close()
        {
            // Begin and end each need one record, so a single record fills both.
            _metadata.PutProperty(PROP_KEY_ODOHIST_BEGIN, (msgList.Count > 0) ? msgList[0].hysteresis.ToString() : "Unkown");
            _metadata.PutProperty(PROP_KEY_ODOHIST_END, (msgList.Count > 0) ? msgList[msgList.Count - 1].hysteresis.ToString() : "Unkown");
            base.Close();
        }
    }
}
