/*
 * Estimates the delay between wheel-speed readings in sensor-measurement records and ground speed
 * in position-velocity-time records. Process only collects data: sensor speeds keyed by their time
 * tag, and reference speeds keyed by iTOW. Close converts the time tags to iTOW with the context
 * offset, then sweeps candidate delays. For each delay it compares every sensor speed with the
 * reference speed interpolated at the shifted time and sums the squared differences. The delay
 * with the smallest mean of them is stored with its error statistics, and every candidate is
 * written to a tab-separated file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasSpeedDelayCalculator : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Key parameters
        private static String PROP_KEY_ENABLED = MethodBase.GetCurrentMethod().DeclaringType + ".enabled";

        // Output params
        private const String PROP_KEY_ROOT = "ubx_esf-meas_speed_delay";
        private const String PROP_KEY_DELAY = "ubx_esf-meas_speed_delay.esf_meas_speed_vs_nav_pvt_groundspeed_delay_ms";
        private const String PROP_KEY_AVG_DELTA_SPEED_MMPS_AT_DELAY = "ubx_esf-meas_speed_delay.avg_delta_speed_mmps_at_delay";
        private const String PROP_KEY_AVG_DELTA_SPEED_KPH_AT_DELAY = "ubx_esf-meas_speed_delay.avg_delta_speed_kph_at_delay";
        private const String PROP_KEY_MIN_DELTA_SPEED_MMPS_AT_DELAY = "ubx_esf-meas_speed_delay.min_delta_speed_mmps_at_delay";
        private const String PROP_KEY_MIN_DELTA_SPEED_KPH_AT_DELAY = "ubx_esf-meas_speed_delay.min_delta_speed_kph_at_delay";
        private const String PROP_KEY_MAX_DELTA_SPEED_MMPS_AT_DELAY = "ubx_esf-meas_speed_delay.max_delta_speed_mmps_at_delay";
        private const String PROP_KEY_MAX_DELTA_SPEED_KPH_AT_DELAY = "ubx_esf-meas_speed_delay.max_delta_speed_kph_at_delay";
        private const String DELAY_SWEEP_RESULTS_TSV = "ubx_esf-meas_speed_delay_sweep_results.tsv";

        /// <summary>
        /// 1000 mm/s times 0.0036 gives 3.6 km/h.
        /// </summary>
        private const double MMPS_TO_KPH = 3.6/1000.0;

        /// <summary>
        /// Sweep bounds and step in milliseconds; the defaults give 1501 candidates: 0, 1, ...,
        /// 1500.
        /// </summary>
        public int MaxSpeedDelayMillis { get; set; } = 1500;
        public int SpeedDelayStepSizeMillis { get; set; } = 1;
        public int MinSpeedDelayMillis { get; set; } = 0;

        private bool _isEnabled;
        /// <summary>
        /// Set only once at least one sensor speed is stored; Close does nothing without it.
        /// </summary>
        private bool _hasData;
        private readonly SpeedReference _speedRef = new SpeedReference();
        private readonly EsfMeasSpeedSet _esfMeasSpeedSet = new EsfMeasSpeedSet();
        /// <summary>
        /// One entry per candidate delay, in sweep order, kept for the sweep file.
        /// </summary>
        private readonly List<DeltaSpeedStats> _lstDeltaSpeedStats = new List<DeltaSpeedStats>();

        public UbxEsfMeasSpeedDelayCalculator()
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            // "true" in any letter case enables the calculator, so "True" works; anything else,
            // including a missing property, disables it.
            _isEnabled = metadata.GetProperty(PROP_KEY_ENABLED, "false").ToLower().Equals("true");
            LOGGER.Info("_isEnabled=" + _isEnabled.ToString());
            _hasData = false;
            // Clearing the stored points and results lets one instance be initialized again for
            // another run without mixing in old data.
            _speedRef.Reset();
            _esfMeasSpeedSet.Reset();
            _lstDeltaSpeedStats.Clear();
        }

        public override void Process()
        {
            if (!_isEnabled)
            {
                return;
            }

            EsfMeasData esfMeasData = _procCtxt.ParsedRecord as EsfMeasData;
            NavPvtData navPvtData = _procCtxt.ParsedRecord as NavPvtData;
            if ((esfMeasData != null) && (esfMeasData.Data.ContainsKey(SensorDataType.SPEED)))
            {   // ESF-MEAS with speed data
                // The time tag is stored as a system tick; it becomes iTOW only in Close, using
                // the offset read from the context there.
                _esfMeasSpeedSet.StoreData(esfMeasData.TimeTag, esfMeasData.Data[SensorDataType.SPEED]);
                _hasData = true;
            }
            else if (navPvtData != null)
            {   // NAV-PVT
                // Points are appended in arrival order, and the bisection in GetRefPosition relies
                // on that order being ascending iTOW.
                _speedRef.StoreData(navPvtData.iTOW, navPvtData.GroundSpeed);
            }
        }

        public override void Close()
        {
            if (_isEnabled && _hasData)
            {
                LOGGER.Info(">> Compute speed data delay between ESF-MEAS and NAV-PVT");

                // The offset comes from the shared context; without it the sensor times can't be
                // aligned, so no properties and no sweep file are written.
                if (!_procCtxt.OffsetSystemTick_ITOW.HasValue)
                {
                    LOGGER.Warn("Offset between between SystemTick and iTOW not set in _procCtxt. Unable to compute speed data delay.");
                    return;
                }

                uint offset = _procCtxt.OffsetSystemTick_ITOW.Value;
                // Must run before FindSpeedDelay, which reads the ITOW fields filled in here.
                _esfMeasSpeedSet.UpdateITOW(offset);
                DeltaSpeedStats stats = FindSpeedDelay();
                // A best delay on either sweep bound means the true minimum may lie beyond the
                // range, so it is written as a bound, such as "> 1500", instead of as an exact
                // value.
                if (stats.SpeedDelay == MaxSpeedDelayMillis)
                {
                    _metadata.PutProperty(PROP_KEY_DELAY, "> " + MaxSpeedDelayMillis);
                }
                else if (stats.SpeedDelay == MinSpeedDelayMillis)
                {
                    _metadata.PutProperty(PROP_KEY_DELAY, "< " + MinSpeedDelayMillis);
                }
                else
                {
                    _metadata.PutProperty(PROP_KEY_DELAY, stats.SpeedDelay.ToString());
                }
                // The statistics are in sensor speed units and converted with MMPS_TO_KPH, so 250
                // becomes "0.90".
                _metadata.PutProperty(PROP_KEY_AVG_DELTA_SPEED_MMPS_AT_DELAY, stats.AvgDeltaSpeed.ToString("0.00"));
                _metadata.PutProperty(PROP_KEY_AVG_DELTA_SPEED_KPH_AT_DELAY, (stats.AvgDeltaSpeed * MMPS_TO_KPH).ToString("0.00"));
                _metadata.PutProperty(PROP_KEY_MIN_DELTA_SPEED_MMPS_AT_DELAY, stats.MinDeltaSpeed.ToString("0.00"));
                _metadata.PutProperty(PROP_KEY_MIN_DELTA_SPEED_KPH_AT_DELAY, (stats.MinDeltaSpeed * MMPS_TO_KPH).ToString("0.00000"));
                _metadata.PutProperty(PROP_KEY_MAX_DELTA_SPEED_MMPS_AT_DELAY, stats.MaxDeltaSpeed.ToString("0.00"));
                _metadata.PutProperty(PROP_KEY_MAX_DELTA_SPEED_KPH_AT_DELAY, (stats.MaxDeltaSpeed * MMPS_TO_KPH).ToString("0.00"));
                WriteDelaySweepResults();
            }
            base.Close();
        }

        private void WriteDelaySweepResults()
        {
            // The file name is joined to the output directory with a backslash.
            String tabDelimFile = _procCtxt.OutputDirectory + "\\" + DELAY_SWEEP_RESULTS_TSV;
            LOGGER.Info("Creating delay sweep results file " + tabDelimFile);
            using (StreamWriter writer = new StreamWriter(tabDelimFile))
            {
                // Write header
                writer.Write("Delay_ms\t");
                writer.Write("SumDeltaSpeedSqaures\t");

                writer.WriteLine();
                foreach (DeltaSpeedStats stats in _lstDeltaSpeedStats)
                {
                    writer.Write(stats.SpeedDelay);
                    writer.Write("\t");
                    writer.Write(stats.SumDeltaSpeedSqaures);
                    writer.Write("\t");
                    writer.WriteLine();
                }
            }
        }

        private DeltaSpeedStats FindSpeedDelay()
        {
            // The first candidate is the best so far, even one with no points to compare.
            double minSum = double.MaxValue;
            DeltaSpeedStats bestStats = null;

            // With the defaults, delays 0 through 1500 are each scored by the mean squared
            // difference over the points used; the strict "<" keeps the smallest delay when two
            // means tie.
            for (int delayMs = MinSpeedDelayMillis; delayMs <= MaxSpeedDelayMillis;
                delayMs += SpeedDelayStepSizeMillis)
            {
                // Each call walks every sensor point and runs one bisection per point, so the cost
                // grows with candidates times points.
                DeltaSpeedStats stats = _esfMeasSpeedSet.ComputeSumDeltaSpeedSquares(delayMs, _speedRef);
                double meanSquare = stats.PointCount > 0 ? stats.SumDeltaSpeedSqaures / stats.PointCount : double.MaxValue;
                if (bestStats == null || meanSquare < minSum)
                {
                    minSum = meanSquare;
                    bestStats = stats;
                }
                _lstDeltaSpeedStats.Add(stats);
            }
            return bestStats;
        }

        /// <summary>
        /// One ground-speed sample, keyed by its iTOW.
        /// </summary>
        private class RefSpeedEntry
        {
            public uint ITOW;
            public int Speed;
        }

        /// <summary>
        /// SystemTick is filled in when the point is stored; ITOW is filled in later by UpdateITOW.
        /// </summary>
        private class EsfMeasSpeedEntry
        {
            public uint SystemTick;
            public uint ITOW;
            public int Speed;
        }

        /// <summary>
        /// Result for one candidate delay; the three speed values are roots of squared differences.
        /// </summary>
        private class DeltaSpeedStats
        {
            public int SpeedDelay;
            public double SumDeltaSpeedSqaures;
            public int PointCount;
            public double AvgDeltaSpeed;
            public double MinDeltaSpeed;
            public double MaxDeltaSpeed;
        }

        /// <summary>
        /// Reference ground speeds in arrival order, queried by iTOW through interpolation between
        /// neighbouring points.
        /// </summary>
        private class SpeedReference
        {
            private readonly List<RefSpeedEntry> _lstPoints = new List<RefSpeedEntry>();

            internal void Reset()
            {
                _lstPoints.Clear();
            }

            internal void StoreData(uint iTOW, int groundSpeed)
            {
                _lstPoints.Add(new RefSpeedEntry()
                {
                    ITOW = iTOW,
                    Speed = groundSpeed
                });
            }

            /// <summary>
            /// Interpolates between the two points that bracket iTOW. Points (1000, 2000) and
            /// (2000, 3000) queried at 1250 give 2000 + 1000 × 250 / 1000 = 2250. With fewer than
            /// two points, or with iTOW outside the stored range, the lookup throws;
            /// ComputeSumDeltaSpeedSquares catches that.
            /// </summary>
            internal double GetRefSpeed(uint iTOW)
            {
                // Find surrounding ITOWs using binary search
                int p0 = GetRefPosition(iTOW, 0, _lstPoints.Count - 1);
                double p0Itow = _lstPoints[p0].ITOW;
                double p0Speed = _lstPoints[p0].Speed;
                double p1Itow = _lstPoints[p0 + 1].ITOW;
                double p1Speed = _lstPoints[p0 + 1].Speed;
                
                // Take linear interpolation
                return p0Speed + (p1Speed - p0Speed) * (iTOW - p0Itow) / (p1Itow - p0Itow);
            }

            /// <summary>
            /// Returns the index p0 with points[p0].ITOW &lt;= iTOW &lt; points[p0+1].ITOW. Every
            /// level checks that iTOW lies in [start, end) and throws otherwise, so an iTOW equal
            /// to the last point's value counts as out of range.
            /// </summary>
            internal int GetRefPosition(uint iTOW, int startPos, int endPos)
            {
                uint startITOW = _lstPoints[startPos].ITOW;
                uint endITOW = _lstPoints[endPos].ITOW;
                if ((iTOW < startITOW) || (iTOW >= endITOW))
                {
                    throw new Exception("iTOW out of bounds: iTOW=" + iTOW + ", startITOW=" + startITOW + ", endITOW=" + endITOW);
                }
                if ((endPos - startPos) <= 1)
                {
                    return startPos;
                }

                // Recursive call
                int mid = (startPos + endPos) / 2;
                uint midITOW = _lstPoints[mid].ITOW;
                if (iTOW < midITOW)
                {
                    return GetRefPosition(iTOW, startPos, mid);
                }
                else
                {
                    return GetRefPosition(iTOW, mid, endPos);
                }
            }
        }

        /// <summary>
        /// Sensor speed samples with their system tick and, after UpdateITOW, their iTOW.
        /// </summary>
        private class EsfMeasSpeedSet
        {
            private readonly List<EsfMeasSpeedEntry> _lstPoints = new List<EsfMeasSpeedEntry>();

            internal void Reset()
            {
                _lstPoints.Clear();
            }

            internal void StoreData(uint systemTick, int speed)
            {
                _lstPoints.Add(new EsfMeasSpeedEntry()
                {
                    SystemTick = systemTick,
                    Speed = speed
                }
                );
            }

            internal void UpdateITOW(uint offsetSystemTick_ITOW)
            {
                foreach (EsfMeasSpeedEntry entry in _lstPoints)
                {
                    // Every point gets the same offset, so the spacing between ticks carries over
                    // unchanged to iTOW.
                    entry.ITOW = entry.SystemTick + offsetSystemTick_ITOW;
                }
            }

            /// <summary>
            /// Scores one candidate delay. Each sensor point is compared with the reference at its
            /// iTOW minus the delay, so a larger delay pairs a sensor reading with an earlier
            /// reference speed. Points with no bracketing reference are skipped and add nothing to
            /// the sum.
            /// </summary>
            internal DeltaSpeedStats ComputeSumDeltaSpeedSquares(int speedDelay, SpeedReference speedRef)
            {
                double minSquare = double.MaxValue;
                // Squares are never negative, so zero is a safe start for the running maximum.
                double maxSquare = 0;
                DeltaSpeedStats stats = new DeltaSpeedStats();
                stats.SpeedDelay = speedDelay;
                foreach (EsfMeasSpeedEntry entry in _lstPoints)
                {
                    try
                    {
                        // uint minus int is computed as long and then cast back to uint. A result
                        // below zero wraps or throws on the cast, and either way the point ends up
                        // skipped.
                        uint measITOW = (uint)(entry.ITOW - speedDelay);
                        double deltaSpeedSqaure = Math.Pow(speedRef.GetRefSpeed(measITOW) - entry.Speed, 2);
                        stats.SumDeltaSpeedSqaures += deltaSpeedSqaure;
                        stats.PointCount++;
                        minSquare = Math.Min(deltaSpeedSqaure, minSquare);
                        maxSquare = Math.Max(deltaSpeedSqaure, maxSquare);
                    }
                    catch (Exception)
                    {
                        // Skip point ITOW out of bounds
                    }
                }
                // Root of the sum divided by the number of stored points; a sum of 40000 over 4
                // points gives sqrt(10000) = 100.
                stats.AvgDeltaSpeed = Math.Sqrt(stats.SumDeltaSpeedSqaures / _lstPoints.Count);
                // Min and max are the roots of the smallest and largest single squared difference.
                stats.MinDeltaSpeed = Math.Sqrt(minSquare);
                stats.MaxDeltaSpeed = Math.Sqrt(maxSquare);
                return stats;
            }
        }
    }
}
