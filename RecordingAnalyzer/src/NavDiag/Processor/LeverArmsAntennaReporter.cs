/*
 * Reports the lever arms found in the first and last LeverArmsAntenna records. Process adds
 * matching records in order and returns early for any other type. Close writes each end as
 * "X:..,Y:..,Z:.." under its key, or "Unkown" if the list is empty.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class LeverArmsAntennaReporter : BaseNavDiagProcessor
    {
        private List<LeverArmsAntenna> msgList = new List<LeverArmsAntenna>();

        private static readonly string PROP_KEY_LEVERARMSANTENNA_BEGIN = "settings.leverArmsAntenna.begin";
        private static readonly string PROP_KEY_LEVERARMSANTENNA_END = "settings.leverArmsAntenna.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Replaced at every Initialize so each run's begin and end come from that run alone.
            msgList = new List<LeverArmsAntenna>();
        }

        public override void Process()
        {
            var lverArmsAntenna = _procCtxt.ParsedRecord as LeverArmsAntenna;
            if (null == lverArmsAntenna)
                return;

            msgList.Add(lverArmsAntenna);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // E.g. X 30, Y -8, Z 95 becomes "X:30,Y:-8,Z:95".
                string value = "X:" + msgList[0].X;
                value += ",Y:" + msgList[0].Y;
                value += ",Z:" + msgList[0].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSANTENNA_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSANTENNA_BEGIN, "Unkown");
            }

            // Checks Count > 0, so a lone record supplies both begin and end.
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[msgList.Count - 1].X;
                value += ",Y:" + msgList[msgList.Count - 1].Y;
                value += ",Z:" + msgList[msgList.Count - 1].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSANTENNA_END, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSANTENNA_END, "Unkown");
            }

            base.Close();
        }
    }
}
