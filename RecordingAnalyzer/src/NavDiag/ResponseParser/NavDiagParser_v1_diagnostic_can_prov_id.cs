/*
 * Parses the reply to the OBD2 vehicle-speed provider-id setup query into a CanProvId.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_can_prov_id : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_can_prov_id()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/can/obd2_veh_speed_prov_id";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var canProvId = new CanProvId();
            // The id is taken from the first field and parsed as unsigned; any further fields are
            // ignored.
            canProvId.providerId = ParseUInt(GetField(aryFieldsAsStr, 0));
            return canProvId;
        }
    }
}
