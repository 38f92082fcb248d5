/*
 * Parses the IMU mount-misalignment setup reply into an ImuMisalignment with three signed
 * components.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_imu_misalignment : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_imu_misalignment()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/gps/imu-mount-misalignment";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var imuMisalignment = new ImuMisalignment();
            // The first three fields become X, Y and Z in order; they are parsed as signed, so
            // negative angles are kept.
            imuMisalignment.X = ParseInt(GetField(aryFieldsAsStr, 0));
            imuMisalignment.Y = ParseInt(GetField(aryFieldsAsStr, 1));
            imuMisalignment.Z = ParseInt(GetField(aryFieldsAsStr, 2));
            return imuMisalignment;
        }
    }
}
