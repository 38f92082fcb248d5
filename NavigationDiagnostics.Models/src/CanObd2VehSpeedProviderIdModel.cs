/*
 * OBD2 vehicle speed provider id.
 */
namespace NavigationDiagnostics.Models
{
    public class CanObd2VehSpeedProviderIdModel : WritableFieldInt
    {
        public CanObd2VehSpeedProviderIdModel() :
            base("v1/setup/can/obd2_veh_speed_prov_id")
        {
        }
    }
}
