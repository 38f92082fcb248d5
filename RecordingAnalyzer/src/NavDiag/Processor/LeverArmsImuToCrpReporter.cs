/*
 * Reports the first and last lever-arm readings of the LeverArmsImuToCrp records seen during
 * processing. Initialize starts an empty list, and Process appends every matching record while
 * ignoring all others. Close turns the first and last entries into "X:..,Y:..,Z:.." strings under
 * the begin and end keys.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class LeverArmsImuToCrpReporter : BaseNavDiagProcessor
    {
        private List<LeverArmsImuToCrp> msgList = new List<LeverArmsImuToCrp>();

        private static readonly string PROP_KEY_LEVERARMSIMUTOVRP_BEGIN = "settings.leverArmsImuToCrp.begin";
        private static readonly string PROP_KEY_LEVERARMSIMUTOVRP_END = "settings.leverArmsImuToCrp.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Reset here so a reused instance starts each run without records from the previous
            // one.
            msgList = new List<LeverArmsImuToCrp>();
        }

        public override void Process()
        {
            var lverArmsImuToCrp = _procCtxt.ParsedRecord as LeverArmsImuToCrp;
            if (null == lverArmsImuToCrp)
                return;

            msgList.Add(lverArmsImuToCrp);
        }

        public override void Close()
        {
            // Example: X 12, Y -3, Z 40 becomes "X:12,Y:-3,Z:40"; with no record both keys get
            // "Unkown".
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[0].X;
                value += ",Y:" + msgList[0].Y;
                value += ",Z:" + msgList[0].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOVRP_BEGIN, "Unkown");
            }

            // Only one record is needed here, so a single record gives the same value for begin
            // and end.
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
