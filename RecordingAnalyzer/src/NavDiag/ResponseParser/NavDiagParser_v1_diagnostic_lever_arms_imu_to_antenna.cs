/*
 * Parses the IMU-to-antenna lever-arm setup reply into a LeverArmsImuToAntenna holding X, Y and Z.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_lever_arms_imu_to_antenna : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_lever_arms_imu_to_antenna()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/lever-arm-imu-to-antenna";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var leverArmsImuToAntenna = new LeverArmsImuToAntenna();
            // Field positions fix the axes: index 0 is X, 1 is Y and 2 is Z, each parsed as signed
            // so negative offsets are preserved.
            leverArmsImuToAntenna.X = ParseInt(GetField(aryFieldsAsStr, 0));
            leverArmsImuToAntenna.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            leverArmsImuToAntenna.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return leverArmsImuToAntenna;
        }
    }
}
