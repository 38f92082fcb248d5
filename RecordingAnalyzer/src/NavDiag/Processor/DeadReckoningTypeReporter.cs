/*
 * Reports whether dead reckoning was disabled or enabled in the first and last DeadReckoningType
 * records. Process stores records of that type in order, and Close maps each end's code through a
 * lookup table to a label. Codes outside the table and missing records both come out as "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class DeadReckoningTypeReporter : BaseNavDiagProcessor
    {
        private List<DeadReckoningType> msgList = new List<DeadReckoningType>();

        public double SystemTicksPerSec { get; set; } = 1000;

        /// <summary>
        /// Only codes 0 and 1 have labels; any other code, such as 2, is reported as "Unkown".
        /// </summary>
        private Dictionary<uint, string> deadReckoningDico = new Dictionary<uint, string>()
        {
            {  0, "Disabled"},
            {  1, "Enabled" }
        };

        private static readonly string PROP_KEY_DEADRECKONINGTYPE_BEGIN = "settings.deadReckoningType.begin";
        private static readonly string PROP_KEY_DEADRECKONINGTYPE_END = "settings.deadReckoningType.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            msgList = new List<DeadReckoningType>();
        }

        public override void Process()
        {
            var deadReckoningType = _procCtxt.ParsedRecord as DeadReckoningType;
            if (null == deadReckoningType)
                return;

            msgList.Add(deadReckoningType);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // ContainsKey guards the indexer, which would throw KeyNotFoundException for an
                // unmapped code.
                var label = deadReckoningDico.ContainsKey(msgList[0].deadReckoningType.Value) ? deadReckoningDico[msgList[0].deadReckoningType.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_DEADRECKONINGTYPE_BEGIN, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_DEADRECKONINGTYPE_BEGIN, "Unkown");
            }

            // End comes from the last record, so a single record fills both begin and end.
            if (msgList.Count > 0)
            {
                var label = deadReckoningDico.ContainsKey(msgList[msgList.Count - 1].deadReckoningType.Value) ? deadReckoningDico[msgList[msgList.Count - 1].deadReckoningType.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_DEADRECKONINGTYPE_END, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_DEADRECKONINGTYPE_END, "Unkown");
            }

            base.Close();
        }
    }
}
