/*
 * Holds the signed odometer hysteresis as a nullable int. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdoHysteresis
    {
        public OdoHysteresis()
        {
        }

        public int? hysteresis
        {
            get;
            set;
        }
    }
}
