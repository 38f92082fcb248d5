using System;
using System.Runtime.InteropServices;

using RenteRenCs;
using RenteRen.Utils.WPF;

namespace RenteRen.Routing
{
    /// <summary>
    /// Wraps a native vehicle profile pointer adopted through the internal constructor and released
    /// on Dispose. It also defines the hazardous-material and tunnel-category codes used with that
    /// profile.
    /// </summary>
    public class VehicleProfile : IDisposable
    {
        /// <summary>
        /// Adopted as given and released by Dispose, so the same native pointer must not be wrapped
        /// twice.
        /// </summary>
        internal unsafe CBVehicleProfile* mVProf;
        internal unsafe VehicleProfile(CBVehicleProfile* vProfile)
        {
            mVProf = vProfile;
        }

        internal unsafe CBVehicleProfile* getNativeObject()
        {
            return mVProf;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // Dispose managed resources.
                    if (mVProf != null)
                    {
                        RenteRen.Utils.WPF.Utils.ReleaseMemory(mVProf, 13, null);
                        mVProf = null;
                    }
                }
            }
        }
        public void Dispose()
        {
            // This object will be cleaned up by the Dispose method
            Dispose(true);
            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
        }

        // Hazardous material categories
        public enum Hazmat
        {
            /// <summary>
            /// Each member has an explicit number, so reordering the members keeps their values.
            /// </summary>
            NONE = 0,
            ALL = 1,
            EXPLOSIVE = 2,
            WATER = 3,
            US_EXPLOSIVES = 4,
            US_GAS = 5,
            US_FLAM = 6,
            US_FLAM_SOL = 7,
            US_ORGANIC = 8,
            US_POISON = 9,
            US_RADIO_ACTIVE = 10,
            US_CORROSIVE = 11,
            US_OTHER = 12,
            US_PIH = 13,
        }

        // ADR tunnel categories
        public enum ADRTunnelCat
        {
            /// <summary>
            /// NONE has no explicit value and, as the first member, is 0; the other categories use
            /// the fixed, non-consecutive values 14, 18, 22 and 24.
            /// </summary>
            NONE,
            B = 14,
            C = 18,
            D = 22,
            E = 24
        }
    }
}
