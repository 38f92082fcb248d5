using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    /// <summary>
    /// Holds one odometer control state-machine sample: a state value, a flag, the gain index and
    /// the offset, all defaulting to 0.
    /// </summary>
    class InstrDataOdoControlFsm : InstrData
    {
        public InstrDataOdoControlFsm() : base()
        {
        }

        public UInt32 state { get; set; }
        public bool flags { get; set; }
        public UInt32 odo_gain_idx { get; set; }
        public UInt32 odo_offset { get; set; }
    }
}
