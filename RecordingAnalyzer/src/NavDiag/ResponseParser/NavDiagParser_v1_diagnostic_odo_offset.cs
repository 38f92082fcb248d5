/*
 * Parses the odometer offset setup reply into an OdoOffset with one value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odo_offset : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odo_offset()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/odometer/offset";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var odoOffset = new OdoOffset();
            // The offset is taken from the first field and parsed as signed, so negative offsets
            // are kept.
            odoOffset.offset = ParseInt(GetField(aryFieldsAsStr, 0));
            return odoOffset;
        }
    }
}
