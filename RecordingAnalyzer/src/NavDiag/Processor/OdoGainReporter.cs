/*
 * Reports the odometer gain of the first and last OdoGain records, unscaled. Process keeps each
 * such record in order, and Close reads the two ends of the list. Missing records are written as
 * "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class OdoGainReporter : BaseNavDiagProcessor
    {
        private List<OdoGain> msgList = new List<OdoGain>();

        private static readonly string PROP_KEY_ODOGAIN_BEGIN = "settings.odoGain.begin";
        private static readonly string PROP_KEY_ODOGAIN_END = "settings.odoGain.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Reset per run so older records cannot become the begin value.
            msgList = new List<OdoGain>();
        }

        public override void Process()
        {
            var gain = _procCtxt.ParsedRecord as OdoGain;
            if (null == gain)
                return;

            msgList.Add(gain);
        }

        public override void Close()
        {
            // Zero records give "Unkown" for both keys; one record gives its gain for both.
            _metadata.PutProperty(PROP_KEY_ODOGAIN_BEGIN, (msgList.Count > 0) ? msgList[0].gain.ToString() : "Unkown");
            _metadata.PutProperty(PROP_KEY_ODOGAIN_END, (msgList.Count > 0) ? msgList[msgList.Count - 1].gain.ToString() : "Unkown");
            base.Close();
        }
    }
}
