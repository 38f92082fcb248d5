/*
 * Plain mutable value type bundling a read's plate, state, identifier, camera orientation,
 * timestamp and source; copies are independent.
 */
using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    public struct VehicleInfoStruct
    {
        public string PlateNumber;
        public string State;
        public string VehiculeID;
        public string CameraOrientation;
        public DateTime Timestamp;
        public ReadSourceType SourceType;
    }
}
