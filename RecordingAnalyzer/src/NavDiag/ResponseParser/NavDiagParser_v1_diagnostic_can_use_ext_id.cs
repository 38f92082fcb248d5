/*
 * Turns the reply from the CAN use-ext-id setup path into a CanExtId holding one unsigned value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_can_use_ext_id : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_can_use_ext_id()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/can/use-ext-id";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var canExtId = new CanExtId();
            // Only the first field is read; any further fields in the reply are ignored.
            canExtId.useExtId = ParseUInt(GetField(aryFieldsAsStr, 0));
            return canExtId;
        }
    }
}
