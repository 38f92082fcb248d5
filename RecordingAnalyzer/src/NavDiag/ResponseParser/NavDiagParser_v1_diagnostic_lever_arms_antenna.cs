/*
 * Parses the antenna lever-arm setup reply into a LeverArmsAntenna with X, Y and Z components.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_lever_arms_antenna : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_lever_arms_antenna()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/lever-arm-antenna";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var leverArmsAntenna = new LeverArmsAntenna();
            // Indices 0, 1 and 2 give X, Y and Z in that order, each parsed as signed so negative
            // offsets are kept.
            leverArmsAntenna.X = ParseInt(GetField(aryFieldsAsStr, 0));
            leverArmsAntenna.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            leverArmsAntenna.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return leverArmsAntenna;
        }
    }
}
