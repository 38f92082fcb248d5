/*
 * Holds one odometer calibration step sample: a flag, stable time, speed, the signal minimum and
 * maximum, and the mid mean. All fields are non-nullable unsigned values that default to 0.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class InstrDataOdoCalibStep : InstrData
    {
        public InstrDataOdoCalibStep() : base()
        {
        }

        public bool flags { get; set; }
        public UInt32 stable_time { get; set; }
        public UInt32 speed_mmps { get; set; }
        public UInt32 odo_sig_min_mv { get; set; }
        public UInt32 odo_sig_max_mv { get; set; }
        public UInt32 mid_mean { get; set; }
    }
}
