/*
 * Writes one row per wheel tick period record, holding the period count and a 0/1 constant-speed
 * flag computed from that record's periods alone. Initialize reads the magnet count and the
 * coefficient-of-variation limit from the metadata, and builds one statistics keeper per magnet.
 * For each record, Process resets those keepers, refills them and tests them, so the only state
 * carried between records is the last flag.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphWtPeriods : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_wt-periods.tsv";
        private const string PROP_KEY_MAGNET_COUNT = "wheel_tick_magnet_count";
        private const string PROP_KEY_COV = "graph_wt_periods.constant_speed_cov";
        private const int DEFAULT_MAGNET_COUNT = 4;
        private const double DEFAULT_CONSTANT_SPEED_COV = 0.01; // 1% coefficient of variation
        /// <summary>
        /// One keeper per magnet. Period i of a record goes to keeper i % _nbrMagnets, so each
        /// keeper only sees every n-th period.
        /// </summary>
        private StatsKeeperDouble[] _wtPeriodsStats;
        /// <summary>
        /// Stored as 0 or 1 rather than bool so the column is written as a number. It holds the
        /// result for the latest record.
        /// </summary>
        private int _isConstantSpeedDetected;

        private double _constantSpeedCoV;
        private int _nbrMagnets = DEFAULT_MAGNET_COUNT;

        public GraphWtPeriods() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            InitStats(metadata);
        }

        public override void Process()
        {
            WtPeriodsData data = _procCtxt.ParsedRecord as WtPeriodsData;
            if (data == null)
            {
                return;
            }
            _hasData = true;

            // Must run before the fields are written, because the row reports the flag computed
            // from this record.
            ComputeStats(data);

            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            WriteField(data.WtPeriodsLength);
            WriteField(_isConstantSpeedDetected);
            WriteField(((NavDiagProcessContext) _procCtxt).RawTimestamp);
            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("WtPeriodsLength");
            WriteField("IsConstantSpeedDetected");
            WriteField("RawTimestamp");
            WriteLine();
        }

        private void InitStats(Properties metadata)
        {
            // Both values fall back to the defaults when the metadata lacks the keys. The keeper
            // array length follows the magnet count read here.
            _nbrMagnets = metadata.GetProperty(PROP_KEY_MAGNET_COUNT, DEFAULT_MAGNET_COUNT);
            _constantSpeedCoV = metadata.GetProperty(PROP_KEY_COV, DEFAULT_CONSTANT_SPEED_COV);

            _wtPeriodsStats = new StatsKeeperDouble[_nbrMagnets];
            for (var i = 0; i < _wtPeriodsStats.Length; i++)
            {
                _wtPeriodsStats[i] = new StatsKeeperDouble();
            }
        }

        private void ComputeStats(WtPeriodsData data)
        {
            // A record too short to give every keeper two samples, as one with no periods, gives
            // flag 0 and leaves the keepers untouched, so they still hold the previous record's values.
            if (data.WtPeriodsLength < 2 * _nbrMagnets)
            {
                _isConstantSpeedDetected = 0;
                return;
            }

            // reset
            foreach (var stat in _wtPeriodsStats)
            {
                stat.Reset();
            }

            // Example with 4 magnets and 8 periods: indices 0 and 4 go to keeper 0, indices 1 and
            // 5 go to keeper 1, and so on.
            for (var i = 0; i < data.WtPeriodsLength; i++)
            {
                _wtPeriodsStats[i % _nbrMagnets].Update(data.WtPeriodsArray[i]);
            }

            var isConstantSpeedDetectedBool = true;
            for (var i = 0; i < _wtPeriodsStats.Length; i++)
            {
                var stat = _wtPeriodsStats[i];
                // Coefficient of variation is standard deviation divided by mean. For example, a
                // mean of 1000 with a deviation of 5 gives 0.005, which is under the default limit
                // of 0.01.
                var cov = stat.StdDev.Value / stat.Average.Value;
                // One keeper above the limit is enough to report variable speed, and the remaining
                // keepers are not checked.
                if (cov > _constantSpeedCoV)
                {
                    isConstantSpeedDetectedBool = false;
                    break;
                }
            }
            _isConstantSpeedDetected = isConstantSpeedDetectedBool ? 1 : 0;
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
