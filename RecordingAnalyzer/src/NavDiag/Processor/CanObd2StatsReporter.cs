/*
 * Accumulates OBD2-over-CAN query-response times and bus Tx/Rx counters from each parsed
 * CanObd2Stats record, then writes summary properties into the run metadata on close. Initialize
 * resets the accumulators. Process is called once per parsed record and ignores other record
 * types. The first record carrying all three counters fixes the starting counts, and later ones
 * overwrite the ending counts. Close turns the accumulated values into strings before calling the
 * base Close.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;

namespace RecordingAnalyzer.NavDiag.Processor
{
    /// <summary>
    /// Generate metadata regarding OBD2 over CAN HW query-response timings and overall Tx/Rx PDU counters.
    /// </summary>
    public class CanObd2StatsReporter : BaseNavDiagProcessor
    {
        // These properties are added to Metadata
        private const string PROP_KEY_AVG_QUERY_TIME = "can_obd2_stats.avg_query_response_time_ms";
        private const string PROP_KEY_MIN_QUERY_TIME = "can_obd2_stats.min_query_response_time_ms";
        private const string PROP_KEY_MAX_QUERY_TIME = "can_obd2_stats.max_query_response_time_ms";
        /// <summary>
        /// Written as "True" or "False"; it is true when either the ending Rx or Tx total is below
        /// its starting value.
        /// </summary>
        private const string PROP_KEY_TX_RX_COUNT_OVERFLOW = "can_obd2_stats.tx_rx_count_overflow";
        private const string PROP_KEY_NBR_RESP_PER_QUERY = "can_obd2_stats.nbr_responses_per_query";
        private const string PROP_KEY_DELTA_RX = "can_obd2_stats.delta_actual_vs_expected_rx";

        // filled in when first execute is called
        private bool _hasQueryTime;
        /// <summary>
        /// Stays true until a record with all three counter fields arrives; while it is true, Close
        /// writes none of the traffic properties.
        /// </summary>
        private bool _waitingForInitTxRxCounts;
        private long _avgQueryTimeSum;
        private uint _avgQueryTimeCount;
        /// <summary>
        /// Initialize starts _minQueryTime at uint.MaxValue and _maxQueryTime at 0, so the first
        /// reported value replaces both.
        /// </summary>
        private uint _minQueryTime;
        private uint _maxQueryTime;
        private uint _initTxCount; // start counts before run begins
        private uint _initRxCount;
        private uint _initDiscardedRxCount;
        private uint _finalTxCount; // this updated every call to Process
        private uint _finalRxCount;
        private uint _finalDiscardedRxCount;

        /// <summary>
        /// Initializes data needed for reporting.
        /// </summary>
        /// <param name="metadata">Metadata about data files.</param>
        /// <param name="procCtxt">Context for generating intermediate and output files.</param>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _hasQueryTime = false;
            _maxQueryTime = 0;
            _minQueryTime = uint.MaxValue;
            _avgQueryTimeSum = 0;
            _avgQueryTimeCount = 0;
            _waitingForInitTxRxCounts = true;
        }

        /// <summary>
        /// Processes the specified parsed line.
        /// </summary>
        public override void Process()
        {
            CanObd2Stats can = _procCtxt.ParsedRecord as CanObd2Stats;

            // Records of any other type leave all state untouched.
            if (can == null) return;

            uint? minQueryTime = can.min_obd2_query_response_time;
            uint? maxQueryTime = can.max_obd2_query_response_time;
            uint? avgQueryTime = can.avg_obd2_query_response_time;
            uint? canTotalTxCount = can.can_total_tx_count;
            uint? canTotalRxCount = can.can_total_rx_count;
            uint? canDiscardedRxCount = can.can_discarded_rx_count;

            // Query times
            if (avgQueryTime != null)
            {
                // Each record's reported average counts with equal weight, however many queries it
                // covered; for example, records reporting 10 and 20 ms give 15.0.
                _hasQueryTime = true;
                _avgQueryTimeSum += avgQueryTime.Value;
                _avgQueryTimeCount++;
            }
            if (maxQueryTime != null && maxQueryTime > _maxQueryTime)
            {
                _maxQueryTime = maxQueryTime.Value;
            }
            if (minQueryTime != null && minQueryTime < _minQueryTime)
            {
                _minQueryTime = minQueryTime.Value;
            }

            // Track the Tx and Rx counts at the beginning and end of the run.
            // In some cases, "can*_count_reset" is used to clear the counters.
            // In that case, we can't properly set the initial counters
            if (canTotalTxCount != null && canTotalRxCount != null && canDiscardedRxCount != null)
            {
                // The first complete counter set becomes the baseline and also the ending set until
                // a later record arrives, and then the method returns.
                if (_waitingForInitTxRxCounts)
                {
                    _waitingForInitTxRxCounts = false;
                    _initTxCount = canTotalTxCount.Value;
                    _initRxCount = canTotalRxCount.Value;
                    _initDiscardedRxCount = canDiscardedRxCount.Value;
                    _finalTxCount = _initTxCount;
                    _finalRxCount = _initRxCount;
                    _finalDiscardedRxCount = _initDiscardedRxCount;
                    return;
                }
                // Every later complete set overwrites the ending counts, so after the last record
                // they hold the last values seen.
                _finalTxCount = canTotalTxCount.Value;
                _finalRxCount = canTotalRxCount.Value;
                _finalDiscardedRxCount = canDiscardedRxCount.Value;
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            // Stats about query-response durations
            if (_hasQueryTime)
            {
                // These three are written only when at least one average was seen; min and max
                // come from their own fields, so they keep their Initialize values if those fields
                // never appeared.
                _metadata.PutProperty(PROP_KEY_MIN_QUERY_TIME, _minQueryTime.ToString());
                _metadata.PutProperty(PROP_KEY_MAX_QUERY_TIME, _maxQueryTime.ToString());
                // Uses floating-point division and one decimal; for example, a sum of 46 over 4
                // records gives "11.5".
                _metadata.PutProperty(PROP_KEY_AVG_QUERY_TIME, ((double)_avgQueryTimeSum / _avgQueryTimeCount).ToString("0.0"));
            }

            // Overly simplistic way to estimate how many Rx PDU are seen per query, to gauge traffic load
            if (!_waitingForInitTxRxCounts)
            {
                // When recording is started.
                _metadata.PutProperty(PROP_KEY_TX_RX_COUNT_OVERFLOW, (_finalRxCount < _initRxCount || _finalTxCount < _initTxCount).ToString());

                // Since wrap-around is possible in C integer subtraction, the guard against wrap-around approach is to alternately convert
                // each counter to a signed integer (by subtracting against zero), and subtracting those signed counters.
                // With the proper cast, this removes the wrap-around issue for these counters:
                // X_SEEN = RxT(end) - RxT(start) - (RxD(end) - RxD(start));
                // X_QRY = TxT(end) - TxT(start)
                // X_RES = round(X_SEEN / X_QRY)
                //
                // Need Rx-Discarded counter in UCF for correct estimates.
                ulong X_SEEN = (ulong)(_finalRxCount - _initRxCount) - (ulong)(_finalDiscardedRxCount - _initDiscardedRxCount);
                // X_SEEN is responses received minus responses discarded over the run, and X_QRY
                // is the queries sent. Each uint difference is taken modulo 2^32 in the default
                // unchecked context, so a counter that passed its maximum once still yields its
                // forward distance. Example: Rx 100→1100, discarded 10→30 and Tx 200→700 give
                // X_SEEN 980 and X_QRY 500.
                long X_QRY = _finalTxCount - _initTxCount;
                // Rounds the responses per query, so 980 / 500 = 1.96 becomes 2.
                uint X_RES = X_QRY == 0 ? 0u : (uint)Math.Round(((long)X_SEEN) / (double)(X_QRY));
                _metadata.PutProperty(PROP_KEY_NBR_RESP_PER_QUERY, X_RES.ToString());
                // Delta between Expected Responses per Query, versus Actual
                long X_DELTA = ((long)X_SEEN) - (X_RES * X_QRY);
                // Actual responses minus the rounded rate times the queries; for example, 980 - 2
                // × 500 = -20, where a negative value means fewer responses than the rounded rate
                // predicts.
                _metadata.PutProperty(PROP_KEY_DELTA_RX, X_DELTA.ToString());
            }
            // Save metadata
            base.Close();
        }
    } // end class CanObd2StatsReporter
} // end namespace
