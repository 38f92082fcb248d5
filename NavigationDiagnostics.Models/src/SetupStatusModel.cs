/*
 * Progress of the unit's setup (calibration): state, instruction, outcome and the sensor
 * calibration bit mask, in that order.
 */
namespace NavigationDiagnostics.Models
{
    public class SetupStatusModel : RawFieldsModel
    {
        public SetupStatusModel() :
            base("v1/setup")
        {
        }

        public string SetupState => Field(0);
        public string SetupInstruction => Field(1);
        public string SetupOutcome => Field(2);
        public string SensorCalib => Field(3);

        private string Field(int index)
        {
            string[] fields = Fields;
            return index < fields.Length ? fields[index] : "";
        }
    }
}
