/*
 * Reports the lever arms of the first and last LeverArmsImuToVrp records in the recording. Records
 * arrive one at a time through Process, which keeps only this type and preserves arrival order.
 * Close then writes both ends as "X:..,Y:..,Z:.." text under the begin and end keys, or "Unkown"
 * when nothing arrived.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class LeverArmsImuToVrpReporter : BaseNavDiagProcessor
    {
        private List<LeverArmsImuToVrp> msgList = new List<LeverArmsImuToVrp>();

        private static readonly string PROP_KEY_LEVERARMSIMUTOVRP_BEGIN = "settings.leverArmsImuToVrp.begin";
        private static readonly string PROP_KEY_LEVERARMSIMUTOVRP_END = "settings.leverArmsImuToVrp.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Replaces the initial list so each Initialize starts with no records.
            msgList = new List<LeverArmsImuToVrp>();
        }

        public override void Process()
        {
            var lverArmsImuToVrp = _procCtxt.ParsedRecord as LeverArmsImuToVrp;
            if (null == lverArmsImuToVrp)
                return;

            msgList.Add(lverArmsImuToVrp);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // Each axis is appended by string concatenation, so it appears in its default text
                // form; e.g. 0, 150, -20 gives "X:0,Y:150,Z:-20".
                string value = "X:" + msgList[0].X;
                value += ",Y:" + msgList[0].Y;
                value += ",Z:" + msgList[0].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_BEGIN, "Unkown");
            }

            // Needs just one record, so begin and end match when only one was received.
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[msgList.Count - 1].X;
                value += ",Y:" + msgList[msgList.Count - 1].Y;
                value += ",Z:" + msgList[msgList.Count - 1].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_END, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_END, "Unkown");
            }

            base.Close();
        }
    }
}
