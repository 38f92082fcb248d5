/*
 * Parses the IMU-to-VRP lever-arm setup reply into a LeverArmsImuToVrp holding three signed
 * components.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_lever_arms_imu_to_vrp : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_lever_arms_imu_to_vrp()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/lever-arm-imu-to-vrp";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var leverArmsImuToVrp = new LeverArmsImuToVrp();
            // Fields 0, 1 and 2 fill X, Y and Z in that order, each parsed as signed so that
            // negative offsets survive.
            leverArmsImuToVrp.X = ParseInt(GetField(aryFieldsAsStr, 0));
            leverArmsImuToVrp.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            leverArmsImuToVrp.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return leverArmsImuToVrp;
        }
    }
}
