/*
 * Holds one ParameterTypes flag saying which NavBox parameter was refreshed, and whether the
 * refreshed value differs from the value held before.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    internal class OdometryParameterEventArgs : EventArgs
    {
        public SerialNavBoxModule.ParameterTypes ParameterTypes { get; private set; }
        public bool ValueChanged { get; private set; }

        public OdometryParameterEventArgs(SerialNavBoxModule.ParameterTypes parameterTypes, bool changed)
        {
            ParameterTypes = parameterTypes;
            ValueChanged = changed;
        }
    }
}
