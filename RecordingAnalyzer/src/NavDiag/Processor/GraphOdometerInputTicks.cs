/*
 * Writes one tab-separated row for each OdometerStats record that has input_ticks. Each row holds
 * elapsed time, the raw tick count, the change since the previous row and a rate scaled by 0.3.
 * The previous count and time persist between calls. Initialize re-arms the first-row flag.
 * WriteField, WriteLine and the output file come from BaseGraphProcessor.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphOdometerInputTicks : BaseGraphProcessor
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "nav-diag_odo_input-ticks.tsv";

        private bool _firstTime;
        private uint _lastInputTicks;
        private double _lastElapsedTimeInSec;

        public GraphOdometerInputTicks()
            : base(DATA_FILE_NAME)
        { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            this._firstTime = true;
        }

        public override void Process()
        {
            OdometerStats odoStats = this._procCtxt.ParsedRecord as OdometerStats;
            if (odoStats == null) return;
            if (!odoStats.input_ticks.HasValue) return;

            // Set only after both checks pass, so skipped records never mark the file as having
            // data.
            this._hasData = true;

            uint inputTicks = odoStats.input_ticks.Value;
            int deltaInputTicks;
            double deltaInputTicksPerSec;
            if (this._firstTime)
            {
                this._firstTime = false;
                // The first row has no predecessor, so both deltas are written as 0.
                deltaInputTicks = 0;
                deltaInputTicksPerSec = 0;
            }
            else
            {
                if (inputTicks >= this._lastInputTicks) 
                {
                    deltaInputTicks = (int)(inputTicks - this._lastInputTicks);
                }
                else
                {
                    // When the counter goes down, the delta is the fixed value -25 instead of a
                    // difference.
                    deltaInputTicks = -25;
                }

                double deltaTimeSec = ((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec - this._lastElapsedTimeInSec;
                // Example: 100 ticks over 2 s give 100 / 2 * 0.3 = 15. A time step of 0.01 s or
                // less, including zero or negative, writes the raw delta instead of dividing.
                if (deltaTimeSec > 0.01)
                {
                    deltaInputTicksPerSec = deltaInputTicks / deltaTimeSec * 0.3;
                }
                else
                {
                    deltaInputTicksPerSec = deltaInputTicks;
                }
            }
            // Baselines are updated after the deltas are computed, so the next row compares
            // against this one.
            this._lastElapsedTimeInSec = ((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec;
            this._lastInputTicks = inputTicks;

            WriteField(((NavDiagProcessContext) this._procCtxt).ElapsedTimeInSec);
            WriteField(odoStats.input_ticks);
            WriteField(deltaInputTicks);
            WriteField(deltaInputTicksPerSec);
            WriteLine();
        }

        /// <summary>
        /// Column order must match the WriteField calls in Process.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("input_ticks");
            WriteField("delta(input_ticks)");
            WriteField("delta(input_ticks)/delta(time)");
            WriteLine();
        }
    }
}
