/*
 * Parses the reply to the dead-reckoning type setup query into a DeadReckoningType.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_deadreckoning_type : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_deadreckoning_type()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/dead-reckoning-type";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var deadReckoningType = new DeadReckoningType();
            // The type is taken from the first field of the split reply and parsed as unsigned;
            // any other fields are ignored.
            deadReckoningType.deadReckoningType = ParseUInt(GetField(aryFieldsAsStr, 0));
            return deadReckoningType;
        }
    }
}
