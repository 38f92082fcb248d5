/*
 * Parses the IMU-to-CRP lever-arm setup reply into a LeverArmsImuToCrp holding three signed
 * components.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_lever_arms_imu_to_crp : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_lever_arms_imu_to_crp()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/lever-arm-imu-to-crp";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var leverArmsImuToCrp = new LeverArmsImuToCrp();
            // The first three fields of the split reply become X, Y and Z in that order; swapping
            // indices would swap axes without any error.
            leverArmsImuToCrp.X = ParseInt(GetField(aryFieldsAsStr, 0));
            leverArmsImuToCrp.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            leverArmsImuToCrp.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return leverArmsImuToCrp;
        }
    }
}
