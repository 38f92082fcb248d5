/*
 * Frees a toll profile's unmanaged buffers on explicit disposal and then passes control to the
 * base class. The finalizer path (e false) goes straight to the base.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using RenteRen;
using RenteRen.Carto;
using Platform;

namespace RenteRen.Routing
{
    public partial class TollVehicleProfile : VehicleProfile
    {
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool e)
        {
            if (e)
            {
                try
                {
                    // Guards against freeing the buffers a second time. The return still runs the
                    // finally below.
                    if (disposed) return;
                    unsafe
                    {
                        if (mAvoid != null)
                            M.free(mAvoid, (mAvoidCount * sizeof(TollAvoidCountry)));
                        if (mNetworksDir != null) M.free(mNetworksDir);
                        if (mEdc != null) M.free(mEdc);
                        if (mNetConstraints != null)
                            M.free(mNetConstraints, (mNetConstraintsCount * sizeof(TollNetwork)));
                        if (mSpecAreas != null)
                            M.free(mSpecAreas, (mSpecAreaCount * sizeof(TollSpecArea)));
                        // Clears the counts and pointers so later reads see empty data.
                        mAvoidCount = 0;
                        mNetworksDir = null;
                        mEdc = null;
                        mNetConstraintsCount = 0;
                        mSpecAreaCount = 0;
                    }
                }
                finally
                {
                    // The finally runs the base cleanup even if a free throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
