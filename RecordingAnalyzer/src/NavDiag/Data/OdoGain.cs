/*
 * Holds the signed odometer gain as a nullable int. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdoGain
    {
        public OdoGain()
        {
        }

        public int? gain
        {
            get;
            set;
        }
    }
}
