/*
 * Reads the setup response into a SetupStatus by position and splits the calibration field into
 * eight 2-bit sensor values. Stage, substage and outcome go to the state, instruction and outcome
 * properties, and the calibration mask is unpacked only when it was parsed.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_setup : BaseNavDiagParser
    {
        public NavDiagParser_v1_setup()
        {

        }

        public override string GetURI()
        {
            return "/v1/setup";
        }

        /*
         HTTP response to parse:
count: 1
interval: 1.021r
---
stage=32
substage=4
outcome=4
calibration=27983
        */

        public override object ParseResponse(string httpResponse)
        {
            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Step 2 - Retrieve values and store them in an instance of SetupStatus
            SetupStatus rs = new SetupStatus();
            int i = 0;
            // Read by position, so the fields must arrive in the order stage, substage, outcome,
            // calibration.
            rs.SetupState = ParseUInt(GetField(fields, i++));
            rs.SetupInstruction = ParseUInt(GetField(fields, i++));
            rs.SetupOutcome = ParseUInt(GetField(fields, i++));

            rs.SensorCalib = ParseUInt(GetField(fields, i++));
            // The split runs only when the calibration value was parsed to a number.
            if (rs.SensorCalib != null)
            {
                // Sensor calibration data bitmask, two bits per sensor
                rs.SensorCalib_Gyro_Z = rs.SensorCalib & 0x3;
                // Each sensor takes the next two bits up. For the sample 27983 = 0x6D4F, this
                // gives Gyro_Z 3, Accel_X 3, Accel_Y 0, Accel_Z 1, WT 1, ALG 3, INS 2 and IMU 1.
                // Bits above 15 are ignored.
                rs.SensorCalib_Accel_X = (rs.SensorCalib >> 2) & 0x3;
                rs.SensorCalib_Accel_Y = (rs.SensorCalib >> 4) & 0x3;
                rs.SensorCalib_Accel_Z = (rs.SensorCalib >> 6) & 0x3;
                rs.SensorCalib_WT = (rs.SensorCalib >> 8) & 0x3;
                rs.SensorCalib_ALG = (rs.SensorCalib >> 10) & 0x3;
                rs.SensorCalib_INS = (rs.SensorCalib >> 12) & 0x3;
                rs.SensorCalib_IMU = (rs.SensorCalib >> 14) & 0x3;
            }

            return rs;
        }

    }
}
