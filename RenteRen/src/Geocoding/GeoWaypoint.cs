using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RenteRen.Utils;

namespace RenteRen.Geocoding
{
    /// <summary>
    /// Internal type to maintain the geocoding part of a geo-coded Waypoint.
    /// </summary>
    public sealed class GeoWaypoint : GeoRoadLocation
    {
        /// <summary>
        /// Private so that instances can only be created inside this library, never by client code.
        /// </summary>
        private GeoWaypoint()
        {
            //structure with private members and only accessor methods.
        }

        private void DisposeManaged()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Managed cleanup runs first; the finally block makes sure the base class still
            // releases its resources even when that cleanup throws.
            if (disposing) {
                try {
                    DisposeManaged();
                } finally {
                    base.Dispose(true);
                }
            } else {
                // On the finalizer path only the base class is asked to release what it holds; the
                // managed cleanup is skipped.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Status of the match
        /// </summary>
        public enum Status : int
        {
            /// <summary>The waypoint is not geo-coded</summary>
            No = 2,
            /// <summary>The waypoint is geo-coded</summary>
            Yes = 1,
            /// <summary>The geocoding status of that waypoint is unknown</summary>
            Undef = 0
        }
    };
}
