/*
 * Keeps the first raw timestamp it sees. At Close it writes that timestamp, plus the context's
 * final ElapsedTimeInSec as formatted text and as whole seconds.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class DurationCalculator : BaseNavDiagProcessor
    {
        private const string PROP_START_TIME = "start_time";
        private const string PROP_DURATION = "duration";
        private const string PROP_DURATION_SEC = "duration_sec";

        private string _firstTimestamp;

        public DurationCalculator()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            this._firstTimestamp = null;
        }

        public override void Process()
        {
            // Only the first call stores a value. Initialize sets it back to null.
            if (this._firstTimestamp == null)
            {
                this._firstTimestamp = this._procCtxt.RawTimestamp;
            }
        }

        public override void Close()
        {
            // Stays null if no record was processed.
            this._metadata.PutProperty(PROP_START_TIME, this._firstTimestamp);
            this._metadata.PutProperty(PROP_DURATION, Util.FormatElapsedTime(this._procCtxt.ElapsedTimeInSec));
            // The "0" format rounds, so 3725.6 is written as "3726".
            this._metadata.PutProperty(PROP_DURATION_SEC, this._procCtxt.ElapsedTimeInSec.ToString("0"));
            base.Close();
        }
    }
}
