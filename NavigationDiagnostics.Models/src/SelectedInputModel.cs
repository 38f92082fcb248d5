/*
 * Input used for the vehicle speed: odometer, RFID or CAN bus. The unit answers the setting's code as the first
 * field, in the order of the enum; Set sends the code of InputTypeToSet with a POST.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class SelectedInputModel : IWritableNavigationField
    {
        public enum InputType
        {
            OdometerInput,
            RfidInput,
            Can
        }

        public string Uri => "v1/setup/input-default";

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => ((int)InputTypeToSet).ToString();

        public InputType CurrentInputType { get; private set; }

        public InputType InputTypeToSet { get; set; }

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            int code;
            if (data.Length > 0 && int.TryParse(data[0], out code))
            {
                CurrentInputType = (InputType)code;
            }
        }

        public string GetAggregateData()
        {
            return CurrentInputType.ToString();
        }
    }
}
