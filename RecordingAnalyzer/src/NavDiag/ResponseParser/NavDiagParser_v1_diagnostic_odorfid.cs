/*
 * Parses the reply from the input-default setup path into an OdoRfid.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_odorfid : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_odorfid()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/input-default";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var odoRfid = new OdoRfid();
            // Only the first field is used, parsed as unsigned and stored in odoRfid.
            odoRfid.odoRfid = ParseUInt(GetField(aryFieldsAsStr, 0));
            return odoRfid;
        }
    }
}
