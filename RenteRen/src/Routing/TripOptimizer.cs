/*
 * Plans an optimized multi-stop trip over a RoadNetwork through a native optimizer object. The
 * TripMode, SearchMode and Error enums give the trip shape, the search depth and the failure
 * causes. The native optimizer and the array of native input locations are owned here and released
 * in Dispose. There, the optimizer's own location count decides how many entries are freed.
 */
using System;
using System.Runtime.InteropServices;

using RenteRenCs;
using RenteRen;
using RenteRen.Utils.WPF;
using RenteRen.Carto;

namespace RenteRen.Routing
{
    public sealed partial class TripOptimizer : IDisposable
    {
        // attributes
        //
        private RoadNetwork mRoadNetwork;
        private unsafe CBTripOptimizer* mTripOptimizer;
        /// <summary>
        /// Array of native location pointers, one per input location. Its length is not stored here
        /// but read from mTripOptimizer-&gt;getNbInputLocations(), so it must be freed while the
        /// optimizer is still alive.
        /// </summary>
        private unsafe CBGeoRoadLocation** mNatPointLocs;

        // usages
        [return: MarshalAs(UnmanagedType.U1)]
        public bool PlanOptimizedRound(Constants.TransMode transMode, byte criteria, TripOptimizer.TripMode tripMode)
        {
            // Shortest overload: searches with SearchMode.Best and passes false and null for the
            // remaining arguments.
            return PlanOptimizedRound(transMode, criteria, tripMode, TripOptimizer.SearchMode.Best, false, null);
        }

        // misc..
        // several overloading of PlanOptimizedRound...

        //
        // Possible exceptions
        // No specific exception are expected
        //

        public enum Error
        {
            None, 
            NoPlanner, 
            NoLocationPoints, 
            NotEnoughPoints, 
            NotEnoughMemory, 
            InternalError, 
            Cancelled
        }

        public enum TripMode
        {
            RoundTrip, 
            ToFixedStopTrip, 
            ToUndefinedStopTrip
        }

        public enum SearchMode
        {
            Fast, 
            Medium, 
            Best
        }

        // misc..
        protected unsafe TripOptimizer()
        {
            this.mRoadNetwork = null;
            mTripOptimizer = null;
        }

        //
        internal unsafe CBTripOptimizer* getNativeObject()
        {
            return mTripOptimizer;
        }

        /// <summary>
        /// Releases anything only when disposing is true; a call with false frees nothing.
        /// </summary>
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // unmanaged
                    if (mTripOptimizer != null)
                    {
                        if (mNatPointLocs != null)
                        {
                            // Frees each location first, then the pointer array, then the
                            // optimizer last, because the count used for the first two steps comes
                            // from the optimizer.
                            if (mTripOptimizer->getNbInputLocations() > 0)
                            {
                                for (ushort i = 0; (i < mTripOptimizer->getNbInputLocations()); ++i)
                                {
                                    RenteRen.Utils.WPF.Utils.ReleaseMemory(mNatPointLocs[i], 25, null);
                                }
                                // The array size is the pointer size times the location count; for
                                // example, 8 bytes times 5 locations gives 40 in a 64-bit process.
                                RenteRen.Utils.WPF.Utils.ReleaseMemory(mNatPointLocs, (sizeof(void*)) * (mTripOptimizer->getNbInputLocations()), null);
                            }
                            RenteRen.Utils.WPF.Utils.ReleaseMemory(mTripOptimizer, 74, -123127502);
                        }
                        else if (mTripOptimizer != null)
                        {
                            RenteRen.Utils.WPF.Utils.ReleaseMemory(mTripOptimizer, 74, -123127502);
                        }
                    }
                    else if (mNatPointLocs != null)
                    {
                        // Without the optimizer the location count is unknown, so nothing is freed.
                        if (mTripOptimizer != null && mTripOptimizer->getNbInputLocations() > 0)
                        {
                            for (ushort i = 0; (i < mTripOptimizer->getNbInputLocations()); ++i)
                            { RenteRen.Utils.WPF.Utils.ReleaseMemory(mNatPointLocs[i], 25, null); }
                            RenteRen.Utils.WPF.Utils.ReleaseMemory(mNatPointLocs, (sizeof(void*)) * (mTripOptimizer->getNbInputLocations()), null);
                        }
                    }
                    mNatPointLocs = null;
                    mTripOptimizer = null;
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
