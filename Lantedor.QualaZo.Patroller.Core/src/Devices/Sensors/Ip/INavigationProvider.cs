/*
 * Source of navigation state held as observable NotifiableProperty values: ignition, navigation
 * data, navigation state and time delta, plus an Initialize step.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities.Navigation;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip
{
    public interface INavigationProvider
    {
        NotifiableProperty<bool> IgnitionState { get; }

        NotifiableProperty<NavigationData> NavigationData { get; }

        NotifiableProperty<NavigationState> NavigationState { get; }

        NotifiableProperty<TimeSpan> TimeDelta { get; }

        void Initialize();
    }
}
