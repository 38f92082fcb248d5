/*
 * Holds a CAN baudrate index as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class CanBaudrate
    {
        public CanBaudrate()
        {
        }

        public uint? baudrateIdx
        {
            get;
            set;
        }
    }
}
