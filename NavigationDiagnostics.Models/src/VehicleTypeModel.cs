/*
 * Type of vehicle the unit is mounted in. The unit answers the setting's code as the first
 * field, in the order of the enum; Set sends the code of VehicleTypeToSet with a POST.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class VehicleTypeModel : IWritableNavigationField
    {
        public enum VehicleType
        {
            Automobile,
            Scooter,
            LowSpeed
        }

        public string Uri => "v1/setup/vehicle-type";

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => ((int)VehicleTypeToSet).ToString();

        public VehicleType CurrentVehicleType { get; private set; }

        public VehicleType VehicleTypeToSet { get; set; }

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            int code;
            if (data.Length > 0 && int.TryParse(data[0], out code))
            {
                CurrentVehicleType = (VehicleType)code;
            }
        }

        public string GetAggregateData()
        {
            return CurrentVehicleType.ToString();
        }
    }
}
