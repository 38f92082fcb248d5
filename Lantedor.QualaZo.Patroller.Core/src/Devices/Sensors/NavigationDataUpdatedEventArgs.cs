/*
 * Event payload that carries one NavigationData reading to subscribers; the reading is set once at
 * construction.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavigationDataUpdatedEventArgs : EventArgs
    {
        public NavigationData NavigationData { get; private set; }

        public NavigationDataUpdatedEventArgs(NavigationData navigationData)
        {
            NavigationData = navigationData;
        }
    }
}
