/*
 * Common contract for a device submodule: it is disposable and initialized explicitly, and it
 * reports operational-state changes and the raw strings it receives and sends.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    public interface ISubmodule:IDisposable
    {
        bool IsOperational { get; }
        event EventHandler<IsOperationalEventArgs> IsOperationalChanged;
        void Initialize();
        event Action<string> RawDataReceived;
        event Action<string> RawDataSent;
    }

    public enum SubmoduleType
    {
        Gps = 1,
        NavBox = 2,
    }
}
