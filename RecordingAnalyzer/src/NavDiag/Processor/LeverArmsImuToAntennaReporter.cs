/*
 * Reports the first and last lever-arm values carried by LeverArmsImuToAntenna records. Process
 * appends each record of that type and skips every other record, so the list holds them in arrival
 * order. Close writes the first entry under the begin key and the last under the end key as
 * "X:..,Y:..,Z:..", and "Unkown" for both when the list is empty.
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class LeverArmsImuToAntennaReporter : BaseNavDiagProcessor
    {
        private List<LeverArmsImuToAntenna> msgList = new List<LeverArmsImuToAntenna>();

        private static readonly string PROP_KEY_LEVERARMSIMUTOANTENNA_BEGIN = "settings.leverArmsImuToAntenna.begin";
        private static readonly string PROP_KEY_LEVERARMSIMUTOANTENNA_END = "settings.leverArmsImuToAntenna.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Cleared per run; otherwise records from a previous run would supply the begin value.
            msgList = new List<LeverArmsImuToAntenna>();
        }

        public override void Process()
        {
            var lverArmsImuToAntenna = _procCtxt.ParsedRecord as LeverArmsImuToAntenna;
            if (null == lverArmsImuToAntenna)
                return;

            msgList.Add(lverArmsImuToAntenna);
        }

        public override void Close()
        {
            // Example: the earliest record with X 5, Y 0, Z 110 yields "X:5,Y:0,Z:110".
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[0].X;
                value += ",Y:" + msgList[0].Y;
                value += ",Z:" + msgList[0].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOANTENNA_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOANTENNA_BEGIN, "Unkown");
            }

            // Count > 0 rather than > 1, so one record fills both keys with the same text.
            if (msgList.Count > 0)
            {
                string value = "X:" + msgList[msgList.Count - 1].X;
                value += ",Y:" + msgList[msgList.Count - 1].Y;
                value += ",Z:" + msgList[msgList.Count - 1].Z;
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOANTENNA_END, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_LEVERARMSIMUTOANTENNA_END, "Unkown");
            }

            base.Close();
        }
    }
}
