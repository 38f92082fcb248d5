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
            SetupStatus setupStatus = new SetupStatus();
            int i = 0;
            // Read by position, so the fields must arrive in the order stage, substage, outcome,
            // calibration.
            setupStatus.SetupState = ParseUInt(GetField(fields, i++));
            setupStatus.SetupInstruction = ParseUInt(GetField(fields, i++));
            setupStatus.SetupOutcome = ParseUInt(GetField(fields, i++));

            setupStatus.SensorCalib = ParseUInt(GetField(fields, i++));
            // The split runs only when the calibration value was parsed to a number.
            if (setupStatus.SensorCalib != null)
            {
                // Sensor calibration data bitmask, two bits per sensor
                setupStatus.SensorCalib_Gyro_Z = setupStatus.SensorCalib & 0x3;
                // Each sensor takes the next two bits up. For the sample 27983 = 0x6D4F, this
                // gives Gyro_Z 3, Accel_X 3, Accel_Y 0, Accel_Z 1, WT 1, ALG 3, INS 2 and IMU 1.
                // Bits above 15 are ignored.
                setupStatus.SensorCalib_Accel_X = (setupStatus.SensorCalib >> 2) & 0x3;
                setupStatus.SensorCalib_Accel_Y = (setupStatus.SensorCalib >> 4) & 0x3;
                setupStatus.SensorCalib_Accel_Z = (setupStatus.SensorCalib >> 6) & 0x3;
                setupStatus.SensorCalib_WT = (setupStatus.SensorCalib >> 8) & 0x3;
                setupStatus.SensorCalib_ALG = (setupStatus.SensorCalib >> 10) & 0x3;
                setupStatus.SensorCalib_INS = (setupStatus.SensorCalib >> 12) & 0x3;
                setupStatus.SensorCalib_IMU = (setupStatus.SensorCalib >> 14) & 0x3;
            }

            return setupStatus;
        }

    }
}
