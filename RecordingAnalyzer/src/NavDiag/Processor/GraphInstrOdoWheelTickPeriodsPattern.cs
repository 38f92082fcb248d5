/*
 * Keeps a sliding window of the latest SizeMovingAverage wheel tick periods and watches its
 * average. Once the average has moved by less than ConstantSpeedThreshold100Micros for
 * SizeMovingAverage windows in a row, it records the elapsed time and ignores later records.
 * Process expects ParsedRecord to be a single InstrDataOdoWheelTickPeriods item, as
 * InstrOdoWheelTickPeriodsHandler sets it. Close writes the buffered periods, then adds the event
 * time and a data-available flag to the metadata. Initialize must run first, because it sizes the
 * buffer and resets every counter.
 */
using System;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class GraphInstrOdoWheelTickPeriodsPattern : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_instr-odo-wheel-tick-periods-pattern.tsv";
        private const string PROP_KEY_DATA_AVAILABLE = DATA_FILE_NAME + ".data_available";
        private const string PROP_KEY_ELAPSED_TIME = DATA_FILE_NAME + ".elapsed_time_on_event";
        private const string PROP_KEY_MAGNET_COUNT = "wheel_tick_magnet_count";

        /// <summary>
        /// Ring buffer. _nextIndex is the slot to overwrite next, which is also the oldest value
        /// once the buffer is full.
        /// </summary>
        private ushort[] _wtPeriods;
        private int _nextIndex = 0;
        /// <summary>
        /// Counts every period ever stored, so averages start only after the first full window.
        /// </summary>
        private int _totalWtPeriods = 0;
        private double _lastAverage;
        private int _countdownStableDeltaAverage;
        private int _magnetCount = 0;
        private double _elapsedTimeOnEvent;

        public int DefaultMagnetCount
        {
            get; set;
        }
        = 4;

        public int SizeMovingAverage
        {
            get; set;
        }
        = 60; // ~= 2 wheel turns, assuming a wheel diameter of ~700mm and a 1 second sampling rate

        public double ConstantSpeedThreshold100Micros
        {
            get; set;
        }
        = 1.0; // 100 microseconds over 60 samples

        public GraphInstrOdoWheelTickPeriodsPattern() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // The buffer length is fixed here, while Process wraps indices with SizeMovingAverage,
            // so the property must not change after Initialize.
            _wtPeriods = new ushort[SizeMovingAverage];
            _nextIndex = 0;
            _totalWtPeriods = 0;
            // MaxValue makes the first delta huge, so the first full window never counts as
            // stable.
            _lastAverage = double.MaxValue;
            // Counts down the stable windows still needed. With the default of 60, the event fires
            // on the 60th consecutive window whose average moved by less than the threshold.
            _countdownStableDeltaAverage = SizeMovingAverage;
            _magnetCount = metadata.GetProperty(PROP_KEY_MAGNET_COUNT, DefaultMagnetCount);
        }

        public override void Process()
        {
            var data = _procCtxt.ParsedRecord as InstrDataOdoWheelTickPeriods;
            // Once _hasData is set, later records are ignored, so the buffer keeps the periods
            // from around the event.
            if (data == null || data.WheelTickPeriods.Length == 0 || _hasData)
            {
                return;
            }

            // start processing from beginning of array to preserve the sequence
            for (var i = 0; i < data.WheelTickPeriods.Length; ++i)
            {
                _wtPeriods[_nextIndex] = data.WheelTickPeriods[i];
                // Example with size 60: after slot 59 is written, _nextIndex wraps to 0.
                _nextIndex = (_nextIndex + 1) % SizeMovingAverage;
                ++_totalWtPeriods;

                // only produce results when the array is full
                if (_totalWtPeriods >= SizeMovingAverage)
                {
                    var average = ComputeAverage(_wtPeriods);
                    // Averages are in 100 microsecond units. With a threshold of 1.0, a change
                    // from 2500.0 to 2500.6 counts as stable, while 2500.0 to 2501.5 resets the
                    // countdown.
                    var deltaAverage = Math.Abs(_lastAverage - average);
                    if (deltaAverage < ConstantSpeedThreshold100Micros)
                    {
                        if (--_countdownStableDeltaAverage <= 0)
                        {
                            // data available
                            _elapsedTimeOnEvent = ((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec;
                            _hasData = true;
                        }
                    }
                    else
                    {
                        // Any unstable window restarts the full countdown.
                        _countdownStableDeltaAverage = SizeMovingAverage;
                    }
                    _lastAverage = average;
                }
            }
        }

        public override void Close()
        {
            if (_hasData)
            {
                for (var i = 0; i < _wtPeriods.Length; ++i)
                {
                    // Slots are written oldest first, starting at _nextIndex, each labelled
                    // (i + _nextIndex) % magnet count. For example, with _nextIndex 3 and 4
                    // magnets, slot 3 is written first and labelled 3.
                    WriteField((i + _nextIndex) % _magnetCount);
                    WriteField(_wtPeriods[(i + _nextIndex) % _wtPeriods.Length]);
                    WriteLine();
                }

                _metadata.PutProperty(PROP_KEY_ELAPSED_TIME, _elapsedTimeOnEvent.ToString());
            }
            // Written whether or not the event was found, as the text of the bool.
            _metadata.PutProperty(PROP_KEY_DATA_AVAILABLE, _hasData.ToString());
            base.Close();
        }

        protected override void WriteHeaders()
        {
            WriteField("Index");
            WriteField("WheelTickPeriod_100micros");
            WriteLine();
        }

        // simple, good enough because we do this 60 times
        private static double ComputeAverage(ushort[] wtPeriods)
        {
            double sum = 0;
            foreach (var wtPeriod in wtPeriods)
            {
                sum += wtPeriod;
            }

            return sum / wtPeriods.Length;
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
