/*
 * Reports the odometer offset from the first and last OdoOffset records, written unscaled through
 * ToString. Process collects records of that type in arrival order for Close to read. An empty
 * list gives "Unkown" for both keys.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class OdoOffsetReporter : BaseNavDiagProcessor
    {
        private List<OdoOffset> msgList = new List<OdoOffset>();

        private static readonly string PROP_KEY_ODOOFFSET_BEGIN = "settings.odoOffset.begin";
        private static readonly string PROP_KEY_ODOOFFSET_END = "settings.odoOffset.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Starts each run empty so only this run's records count.
            msgList = new List<OdoOffset>();
        }

        public override void Process()
        {
            var offset = _procCtxt.ParsedRecord as OdoOffset;
            if (null == offset)
                return;

            msgList.Add(offset);
        }

        public override void Close()
        {
            // With one record both begin and end get its value.
            _metadata.PutProperty(PROP_KEY_ODOOFFSET_BEGIN, (msgList.Count > 0) ? msgList[0].offset.ToString() : "Unkown");
            _metadata.PutProperty(PROP_KEY_ODOOFFSET_END, (msgList.Count > 0) ? msgList[msgList.Count - 1].offset.ToString() : "Unkown");
            base.Close();
        }
    }
}
