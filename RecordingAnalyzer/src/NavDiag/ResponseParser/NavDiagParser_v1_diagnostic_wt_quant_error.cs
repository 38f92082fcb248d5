/*
 * Parses the reply from the quantError setup path into a WtQuantizationError holding one unsigned
 * value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_wt_quant_error : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_wt_quant_error()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/quantError";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var wtQuantizationError = new WtQuantizationError();
            // Only the first field of the split reply is read, parsed as unsigned, into quantErr.
            wtQuantizationError.quantErr = ParseUInt(GetField(aryFieldsAsStr, 0));
            return wtQuantizationError;
        }
    }
}
