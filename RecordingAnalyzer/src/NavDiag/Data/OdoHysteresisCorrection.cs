/*
 * Holds the signed histCorr setting as a nullable int. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdoHysteresisCorrection
    {
        public OdoHysteresisCorrection()
        {
        }

        public int? histCorr
        {
            get;
            set;
        }
    }
}
