/*
 * Reports the scale factor from the first and last WtScaleFactor records, divided by one million.
 * Process keeps those records in order, and Close reads both ends of the list. With no record both
 * keys read "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class WtScaleFactorReporter : BaseNavDiagProcessor
    {
        private List<WtScaleFactor> msgList = new List<WtScaleFactor>();

        private static readonly string PROP_KEY_WTSCALEFACTOR_BEGIN = "settings.wtScaleFactor.begin";
        private static readonly string PROP_KEY_WTSCALEFACTOR_END = "settings.wtScaleFactor.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Empty list per run, so only this run's records are reported.
            msgList = new List<WtScaleFactor>();
        }

        public override void Process()
        {
            var scaleFactor = _procCtxt.ParsedRecord as WtScaleFactor;
            if (null == scaleFactor)
                return;

            msgList.Add(scaleFactor);
        }

        public override void Close()
        {
            // The cast to double comes before the division, so it is done in floating point:
            // 1002500 gives 1.0025. With one record begin and end are the same.
            _metadata.PutProperty(PROP_KEY_WTSCALEFACTOR_BEGIN, (msgList.Count > 0) ? ((double)msgList[0].scaleFactor.Value/1000000).ToString() : "Unkown");
            _metadata.PutProperty(PROP_KEY_WTSCALEFACTOR_END, (msgList.Count > 0) ? ((double)msgList[msgList.Count - 1].scaleFactor.Value/1000000).ToString() : "Unkown");
            base.Close();
        }
    }
}
