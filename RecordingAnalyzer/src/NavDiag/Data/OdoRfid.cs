/*
 * Holds the odoRfid setting as a nullable uint. Null means unset.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class OdoRfid
    {
        public OdoRfid()
        {
        }

        public uint? odoRfid
        {
            get;
            set;
        }
    }
}
