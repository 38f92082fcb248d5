/*
 * Power of the odometer input. The unit answers the setting's code as the first
 * field, in the order of the enum; Set sends the code of OdoPowerStateToSet with a POST.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class OdoPowerStateModel : IWritableNavigationField
    {
        public enum OdoPowerState
        {
            Enabled,
            Disabled
        }

        public string Uri => "v1/setup/odometer/power-state";

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => ((int)OdoPowerStateToSet).ToString();

        public OdoPowerState CurrentOdoPowerState { get; private set; }

        public OdoPowerState OdoPowerStateToSet { get; set; }

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            int code;
            if (data.Length > 0 && int.TryParse(data[0], out code))
            {
                CurrentOdoPowerState = (OdoPowerState)code;
            }
        }

        public string GetAggregateData()
        {
            return CurrentOdoPowerState.ToString();
        }
    }
}
