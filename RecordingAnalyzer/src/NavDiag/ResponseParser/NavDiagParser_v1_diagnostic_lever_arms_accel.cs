/*
 * Parses the accelerometer lever-arm setup reply into a LeverArmsAccel with X, Y and Z components.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_lever_arms_accel : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_lever_arms_accel()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/lever-arm-accel";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var leverArmsAccel = new LeverArmsAccel();
            // Fields 0, 1 and 2 map to X, Y and Z in that order and are parsed as signed, so
            // negative offsets are kept.
            leverArmsAccel.X = ParseInt(GetField(aryFieldsAsStr, 0));
            leverArmsAccel.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            leverArmsAccel.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return leverArmsAccel;
        }
    }
}
