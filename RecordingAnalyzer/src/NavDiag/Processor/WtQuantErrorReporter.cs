/*
 * Reports the quantization error from the first and last WtQuantizationError records, divided by
 * 1000. Process gathers records of that type in order. Close converts the first to begin and the
 * last to end, using "Unkown" when no record arrived.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class WtQuantErrorReporter : BaseNavDiagProcessor
    {
        private List<WtQuantizationError> msgList = new List<WtQuantizationError>();

        private static readonly string PROP_KEY_WTQUANTERR_BEGIN = "settings.wtQuantizationError.begin";
        private static readonly string PROP_KEY_WTQUANTERR_END = "settings.wtQuantizationError.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Starts each run with no records.
            msgList = new List<WtQuantizationError>();
        }

        public override void Process()
        {
            var quantErr = _procCtxt.ParsedRecord as WtQuantizationError;
            if (null == quantErr)
                return;

            msgList.Add(quantErr);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // Example: 125 becomes 0.125; the text form of the double follows the current
                // culture.
                var value = (double)msgList[0].quantErr.Value / 1000.0;
                _metadata.PutProperty(PROP_KEY_WTQUANTERR_BEGIN, value.ToString());
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_WTQUANTERR_BEGIN, "Unkown");
            }

            // End comes from the last record, so one record gives both begin and end.
            if (msgList.Count > 0)
            {
                var value = (double)msgList[msgList.Count - 1].quantErr.Value / 1000.0;
                _metadata.PutProperty(PROP_KEY_WTQUANTERR_END, value.ToString());
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_WTQUANTERR_END, "Unkown");
            }

            base.Close();
        }
    }
}
