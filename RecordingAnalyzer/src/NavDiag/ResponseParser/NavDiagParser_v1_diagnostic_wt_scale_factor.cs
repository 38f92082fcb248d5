/*
 * Parses the reply from the wtfactor setup path into a WtScaleFactor holding one unsigned value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_wt_scale_factor : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_wt_scale_factor()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/wtfactor";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var wtScaleFactor = new WtScaleFactor();
            // The scale factor is the first field of the split reply, parsed as unsigned; other
            // fields are ignored.
            wtScaleFactor.scaleFactor = ParseUInt(GetField(aryFieldsAsStr, 0));
            return wtScaleFactor;
        }
    }
}
