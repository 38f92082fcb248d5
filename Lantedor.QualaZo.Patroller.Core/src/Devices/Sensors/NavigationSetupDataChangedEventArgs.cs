/*
 * Event payload that carries a NavBoxSetupData value, exposed as CalibrationData and fixed at
 * construction.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavigationSetupDataChangedEventArgs : EventArgs
    {
        public NavBoxSetupData CalibrationData { get; private set; }

        public NavigationSetupDataChangedEventArgs(NavBoxSetupData data)
        {
            CalibrationData = data;
        }
    }
}
