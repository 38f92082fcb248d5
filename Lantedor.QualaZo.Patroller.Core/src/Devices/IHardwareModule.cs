/*
 * Contracts for assembling the device submodules. A factory takes hardware settings, candidate LPR
 * unit connections, a simulation flag and a message manager, and returns a disposable hardware
 * module. That module exposes a GPS submodule plus a serial and an IP navigation box submodule,
 * and has its own Initialize step.
 */
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    public interface IHardwareModuleFactory
    {
        IHardwareModule Build(HardwareSettings settings, ConnectionSettings[] lprUnitCandidates, bool simulationMode, IMessageManager messageManager);
    }

    public interface IHardwareModule : IDisposable
    {
        IGpsModule GpsModule { get; }
        ISerialNavBoxModule SerialNavBoxModule { get; }
        IIPNavBoxModule IpNavBoxModule { get; }

        void Initialize();
    }
}
