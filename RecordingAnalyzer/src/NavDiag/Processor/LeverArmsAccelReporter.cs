/*
 * Reports the lever-arm values of the first and last LeverArmsAccel records seen. Process filters
 * the incoming record by type and stores matches in order. Close formats the two ends as
 * "X:..,Y:..,Z:.." strings and writes them under the begin and end keys, falling back to "Unkown"
 * when no record arrived.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class LeverArmsAccelReporter : BaseNavDiagProcessor
    {
        private List<LeverArmsAccel> msgList = new List<LeverArmsAccel>();

        private static readonly string PROP_KEY_LEVERARMSACCEL_BEGIN = "settings.leverArmsAccel.begin";
        private static readonly string PROP_KEY_LEVERARMSACCEL_END = "settings.leverArmsAccel.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // New list per Initialize so every run reports only its own records.
            msgList = new List<LeverArmsAccel>();
        }

        public override void Process()
        {
            var lverArmsAccel = _procCtxt.ParsedRecord as LeverArmsAccel;
            if (null == lverArmsAccel)
                return;

            msgList.Add(lverArmsAccel);
        }

        public override void Close()
        {
            // Begin comes from index 0, the earliest stored record.
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[0].X;
                value += ",Y:" + msgList[0].Y;
                value += ",Z:" + msgList[0].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSACCEL_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSACCEL_BEGIN, "Unkown");
            }

            // One record is enough here, so with a single record begin and end are identical.
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[msgList.Count - 1].X;
                value += ",Y:" + msgList[msgList.Count - 1].Y;
                value += ",Z:" + msgList[msgList.Count - 1].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSACCEL_END, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSACCEL_END, "Unkown");
            }

            base.Close();
        }
    }
}
