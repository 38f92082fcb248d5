/*
 * Reports the odometer hysteresis correction from the first and last OdoHysteresisCorrection
 * records, scaled and rounded to one decimal place. Process keeps every record of that type in
 * order, and Close derives begin from the first and end from the last. Without any record both
 * keys read "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class OdoHysteresisCorrectionReporter : BaseNavDiagProcessor
    {
        private List<OdoHysteresisCorrection> msgList = new List<OdoHysteresisCorrection>();

        private static readonly string PROP_KEY_ODOHISTCORR_BEGIN = "settings.odoHysteresisCorrection.begin";
        private static readonly string PROP_KEY_ODOHISTCORR_END = "settings.odoHysteresisCorrection.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Reset so one run's records do not leak into the next.
            msgList = new List<OdoHysteresisCorrection>();
        }

        public override void Process()
        {
            var histcorr = _procCtxt.ParsedRecord as OdoHysteresisCorrection;
            if (null == histcorr)
                return;

            msgList.Add(histcorr);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // Raw value divided by 64, then multiplied by 100: 32 gives 50.0, and 1 gives
                // 1.5625, which the "0.0" format writes as "1.6".
                float value = (float)msgList[0].histCorr.Value / 64.0f * 100.0f;
                _metadata.PutProperty(PROP_KEY_ODOHISTCORR_BEGIN, value.ToString("0.0"));
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_ODOHISTCORR_BEGIN, "Unkown");
            }

            // End comes from the last record, so a single record gives begin and end alike.
            if (msgList.Count > 0)
            {
                float value = (float)msgList[msgList.Count - 1].histCorr.Value / 64.0f * 100.0f;
                _metadata.PutProperty(PROP_KEY_ODOHISTCORR_END, value.ToString("0.0"));
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_ODOHISTCORR_END, "Unkown");
            }

            base.Close();
        }
    }
}
