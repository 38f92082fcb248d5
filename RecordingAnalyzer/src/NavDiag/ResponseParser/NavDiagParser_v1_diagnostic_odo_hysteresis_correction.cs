/*
 * Parses the odometer hysteresis-correction setup reply into an OdoHysteresisCorrection.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odo_hysteresis_correction : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odo_hysteresis_correction()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/odometer/hysteresis-corr";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var odoHysteresisCorrection = new OdoHysteresisCorrection();
            // Only the first field is read, parsed as signed so a negative correction survives,
            // and stored in histCorr; other fields are ignored.
            odoHysteresisCorrection.histCorr = ParseInt(GetField(aryFieldsAsStr, 0));
            return odoHysteresisCorrection;
        }
    }
}
