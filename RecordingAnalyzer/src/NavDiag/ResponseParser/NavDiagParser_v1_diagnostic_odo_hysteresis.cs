/*
 * Parses the odometer hysteresis setup reply into an OdoHysteresis with one value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odo_hysteresis : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odo_hysteresis()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/odometer/hysteresis";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var odoHysteresis = new OdoHysteresis();
            // The first field of the split reply is parsed as signed; any further fields are
            // ignored.
            odoHysteresis.hysteresis = ParseInt(GetField(aryFieldsAsStr, 0));
            return odoHysteresis;
        }
    }
}
