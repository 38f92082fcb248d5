/*
 * Mounting misalignment angles of the IMU, as x;y;z integers.
 */
namespace NavigationDiagnostics.Models
{
    public class ImuMountMisalignemntModel : WritableFieldXyz
    {
        public ImuMountMisalignemntModel() :
            base("v1/setup/gps/imu-mount-misalignment")
        {
        }
    }
}
