/*
 * Base navigation box submodule contract, adding an ignition-change notification.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public interface INavBoxModule : ISubmodule
    {
        event Action<bool> IgnitionChanged;
    }
}
