/*
 * Reports the speed and distance source setting of the first and last SpeedDistSource records as a
 * label. Process collects records of that type in order; Close looks each end's code up in the
 * table and writes the label under the begin or end key. An empty list, or a code not in the
 * table, gives "Unkown".
 */
using System.Collections.Generic;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class SpeedDistSourceReporter : BaseNavDiagProcessor
    {
        private List<SpeedDistSource> msgList = new List<SpeedDistSource>();

        /// <summary>
        /// Only 0 ("Input") and 1 ("Gps") are known; e.g. code 2 is written as "Unkown".
        /// </summary>
        private Dictionary<uint, string> speedDistSourceDico = new Dictionary<uint, string>()
        {
            {  0, "Input" },
            {  1, "Gps" }
        };

        private static readonly string PROP_KEY_SPEEDDISTSOURCE_BEGIN = "settings.speedDistSource.begin";
        private static readonly string PROP_KEY_SPEEDDISTSOURCE_END = "settings.speedDistSource.end";

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Reset per run so records from earlier runs are not reported.
            msgList = new List<SpeedDistSource>();
        }

        public override void Process()
        {
            var speedDistSource = _procCtxt.ParsedRecord as SpeedDistSource;
            if (null == speedDistSource)
                return;

            msgList.Add(speedDistSource);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // ContainsKey avoids the KeyNotFoundException the indexer would raise for an
                // unmapped code.
                var label = speedDistSourceDico.ContainsKey(msgList[0].speedDistSource.Value) ? speedDistSourceDico[msgList[0].speedDistSource.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_SPEEDDISTSOURCE_BEGIN, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_SPEEDDISTSOURCE_BEGIN, "Unkown");
            }

            // End is written from the last record when any arrived; otherwise it is "Unkown".
            if (msgList.Count > 0)
            {
                var label = speedDistSourceDico.ContainsKey(msgList[msgList.Count - 1].speedDistSource.Value) ? speedDistSourceDico[msgList[msgList.Count - 1].speedDistSource.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_SPEEDDISTSOURCE_END, label);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_SPEEDDISTSOURCE_END, "Unkown");
            }

            base.Close();
        }
    }
}
