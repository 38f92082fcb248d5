/*
 * Navigation box reached over IP. It extends the shared navigation box contract with separate GPS
 * and odometry operational flags and their change events, the latest navigation data with its
 * update event, and a GNSS time-delta notification.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Entities.Navigation;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public interface IIPNavBoxModule : INavBoxModule
    {
        bool? IgnitionState { get; }
        bool IsGpsOperational { get; }
        bool IsOdoOperational { get; }
        NavigationData LastNavigationData { get; }

        event Action<TimeSpan> GnssTimeDeltaUpdated;
        event EventHandler<IsOperationalEventArgs> IsGpsOperationalChanged;
        event EventHandler<IsOperationalEventArgs> IsOdoOperationalChanged;
        event Action<NavigationData> NavigationDataUpdated;
    }
}
