/*
 * Holds the setup status reported by the navigation box: state, instruction, outcome and GPS
 * sensor calibration. Parse turns a versioned text payload into an instance. It returns the shared
 * Default instance when the version is unknown or the payload is malformed. Equality and hashing
 * combine all four fields, and IsDefault compares by value against Default.
 */
using Lantedor.QualaZo.Common.Helpers;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavBoxSetupData
    {
        /// <summary>
        /// Parse returns this same instance as its fallback, and its setters are public, so
        /// changing a returned fallback also changes what IsDefault compares against.
        /// </summary>
        private static readonly NavBoxSetupData Default = new NavBoxSetupData();

        public NavBoxSetupData()
        {
            GpsSensorState = new GpsSensorCalibration();
        }

        public bool IsDefault
        {
            // This is a value comparison, so a parsed payload whose fields all match the defaults
            // also reports true.
            get { return Equals(Default); }
        }

        public SetupInstruction Instruction { get; set; }

        public SetupOutcome Outcome { get; set; }

        public SetupState State { get; set; }

        public GpsSensorCalibration GpsSensorState { get; set; }
        public static NavBoxSetupData Parse(string data, string version)
        {
            NavBoxSetupData result = null;
            // Only "v1" is understood; any other version yields Default.
            if (version == "v1")
            {
                result = ParseV1(data);
            }
            return result ?? Default;
        }

        public override bool Equals(object obj)
        {
            var other = obj as NavBoxSetupData;
            if (other == null)
                return false;
            // GpsSensorState must be non-null on this instance. The constructor sets it, but the
            // public setter can clear it.
            return State == other.State &&
                Instruction == other.Instruction &&
                Outcome == other.Outcome &&
                GpsSensorState.Equals(other.GpsSensorState);
        }

        public override int GetHashCode()
        {
            var gpsSensorStateHash = GpsSensorState.ToInt();
            // Each field is shifted by two more bits, and the ranges may overlap. For example,
            // State 1, Instruction 2, Outcome 0 and a GPS state of 1 give 1 + 8 + 0 + 64 = 73.
            return (int)State +
                ((int)Instruction << 2) +
                ((int)Outcome << 4) +
                (gpsSensorStateHash << 6);
        }

        public override string ToString()
        {
            // The doubled braces print literal braces around the outcome and the GPS state.
            return string.Format("{0}, {1}, {{{2}}}, {{{3}}}", State, Instruction, Outcome, GpsSensorState);
        }

        private static NavBoxSetupData ParseV1(string data)
        {
            var orderedData = NavBoxParseHelper.ToOrderedList(data);
            // Exactly four fields are required, in the order state, instruction, outcome, sensor
            // state.
            if (orderedData.Count != 4)
            {
                return null;
            }

            var calibrationData = new NavBoxSetupData();
            try
            {
                int index = 0;
                calibrationData.State = NavBoxParseHelper.ToSetupState(orderedData[index++]);
                calibrationData.Instruction = NavBoxParseHelper.ToSetupInstruction(orderedData[index++]);
                calibrationData.Outcome = NavBoxParseHelper.ToSetupOutcome(orderedData[index++]);
                calibrationData.GpsSensorState = NavBoxParseHelper.ToSetupSensorState(orderedData[index++]);
            }
            catch (System.Exception)
            {
                // A conversion exception on any field rejects the whole payload, so Parse falls
                // back to Default.
                return null;
            }
            return calibrationData;
        }

    }
}
