/*
 * Parses the odometer gain setup reply into an OdoGain with one value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odo_gain : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odo_gain()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/odometer/gain";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var odoGain = new OdoGain();
            // The gain is taken from the first field and parsed as signed; any other fields are
            // ignored.
            odoGain.gain = ParseInt(GetField(aryFieldsAsStr, 0));
            return odoGain;
        }
    }
}
