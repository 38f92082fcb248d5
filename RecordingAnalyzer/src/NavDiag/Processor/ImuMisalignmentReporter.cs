/*
 * Reports the IMU misalignment values from the first and last ImuMisalignment records received.
 * Process collects every matching record in order, and Close divides each axis by a fixed factor
 * and joins the results as "X:..,Y:..,Z:.." under the begin and end keys. Without any record both
 * keys read "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class ImuMisalignmentReporter : BaseNavDiagProcessor
    {
        private List<ImuMisalignment> msgList = new List<ImuMisalignment>();

        private static readonly string PROP_KEY_IMUMISALIGNMENT_BEGIN = "settings.imuMisalignment.begin";
        private static readonly string PROP_KEY_IMUMISALIGNMENT_END = "settings.imuMisalignment.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Fresh list per run, so records from an earlier run are not reported again.
            msgList = new List<ImuMisalignment>();
        }

        public override void Process()
        {
            var imuMisalignment = _procCtxt.ParsedRecord as ImuMisalignment;
            if (null == imuMisalignment)
                return;

            msgList.Add(imuMisalignment);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // The division is done in double, and ToString uses the current culture, so the
                // decimal separator follows the machine's settings.
                string value = "X:" + (msgList[0].X.Value/100.0).ToString();
                value += ",Y:" + (msgList[0].Y.Value / 100.0).ToString();
                value += ",Z:" + (msgList[0].Z.Value / 100.0).ToString();
                _metadata.PutProperty(PROP_KEY_IMUMISALIGNMENT_BEGIN, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_IMUMISALIGNMENT_BEGIN, "Unkown");
            }

            // A single record is enough for the end value as well, which is taken from the last
            // entry.
            if (msgList.Count > 0)
            {
                string value = "X:" + (msgList[msgList.Count - 1].X.Value / 100.0).ToString();
                value += ",Y:" + (msgList[msgList.Count - 1].Y.Value / 100.0).ToString();
                value += ",Z:" + (msgList[msgList.Count - 1].Z.Value / 100.0).ToString();
                _metadata.PutProperty(PROP_KEY_IMUMISALIGNMENT_END, value);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_IMUMISALIGNMENT_END, "Unkown");
            }

            base.Close();
        }
    }
}
