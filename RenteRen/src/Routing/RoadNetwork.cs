/*
 * Owns a native road network object, which TripOptimizer keeps a reference to, and releases it in
 * Dispose. The Build overloads chain down to one full overload: Build() becomes Build(false),
 * which becomes Build(false, null).
 */
using System;
using System.Runtime.InteropServices;

using RenteRenCs;
using RenteRen.Utils.WPF;

namespace RenteRen.Routing
{
    public sealed partial class RoadNetwork : IDisposable
    {
        // attributes
        //
        private SVSMgr mSVSMgr;
        /// <summary>
        /// Null from the constructor until set; Dispose releases it only when non-null.
        /// </summary>
        private unsafe CBRoadNetwork* mRoadNetwork;

        // usages
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Build([MarshalAs(UnmanagedType.U1)] bool minimizeMemory)
        {
            return Build(minimizeMemory, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Build()
        {
            return Build(false);
        }

        // misc..
        protected unsafe RoadNetwork()
        {
            this.mSVSMgr = null;
            mRoadNetwork = null;
        }

        //
        internal unsafe CBRoadNetwork* getNativeObject()
        {
            // Returns the stored pointer as is; it is released when this object is disposed, so
            // callers must not use it after that.
            return mRoadNetwork;
        }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // unmanaged
                    if (mRoadNetwork != null)
                    {
                        RenteRen.Utils.WPF.Utils.ReleaseMemory(mRoadNetwork, 66, null);
                        mRoadNetwork = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            // Take yourself off the Finalization queue
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
