/*
 * Holds the signed odometer offset as a nullable int. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdoOffset
    {
        public OdoOffset()
        {
        }

        public int? offset
        {
            get;
            set;
        }
    }
}
