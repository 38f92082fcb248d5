/*
 * Wraps a native route planner behind a managed class that holds raw pointers to native objects
 * together with a vehicle profile and a road network. Every public planning, road-blocking and
 * route-reading method shown here is a shorthand overload that fills in default arguments and
 * forwards to a fuller overload of the same name. The usual order is to block roads first, then
 * plan a route between one start and one stop, from one start to many stops, from many starts to
 * one stop, or through a list of via points, and then read the result with GetRoute. Dispose
 * releases the native side, and the pointer returned by getNativeObject belongs to this object.
 */
using System;
using System.Linq;
using RenteRen.Geocoding;
using System.Windows.Forms;
using static RenteRen.Carto.Constants;

namespace RenteRen.Routing
{
    public sealed partial class Planner : IDisposable
    {
        #region Enums

        /// <summary>
        /// Criteria used by the calculation algorithm of the route planning v2.
        /// </summary>
        [Flags]
        public enum Criteria
        {
            /// <summary>
            /// Default sets no flag. The other members are single bits and are meant to be combined
            /// with bitwise OR, for example NoToll | NoFerry = 0x0001 | 0x0008 = 0x0009. Every
            /// defined flag together gives at most 0x7F, so any combination fits in the byte
            /// criteria parameter of the planning methods.
            /// </summary>
            Default = 0,

            /// <summary>
            /// No toll.
            /// </summary>
            NoToll = 0x0001,

            /// <summary>
            /// Shortest distances (not fastest route).
            /// </summary>
            Shortest = 0x0002,

            /// <summary>
            /// No highway.
            /// </summary>
            NoMotorway = 0x0004,

            /// <summary>
            /// No ferry
            /// </summary>
            NoFerry = 0x0008,

            /// <summary>
            /// No unpaved road
            /// </summary>
            NoUnpaved = 0x00010,

            /// <summary>
            /// no border xing
            /// </summary>
            NoBorderXing = 0x0020,

            /// <summary>
            /// car pool
            /// </summary>
            CarPool = 0x0040,
        }

        /// <summary>
        /// Error code of the planner.
        /// </summary>
        public enum Error
        {
            /// <summary>
            /// None is the only zero value. The other codes run from 0x01 to 0x11, each used once,
            /// but they are declared out of numeric order, so compare results by member name and do
            /// not rely on declaration position or on a range check.
            /// </summary>
            None = 0,

            /// <summary>
            /// Empty road network should not happen in the current version of the LBS (1.7.0)
            /// </summary>
            EmptyRoadNetwork = 0x0002,

            /// <summary>
            /// Not enough memory to load the road graph (careful 32 bits limitation for large countries) 
            /// </summary>
            NotEnoughMemory = 0x0000E,

            /// <summary>
            /// Cancel by the user who call Cancel()
            /// </summary>
            Cancelled = 0x0000F,

            /// <summary>
            /// You forgot to add stop(s) to your request
            /// </summary>
            NoStop = 0x0000D,

            /// <summary>
            /// You forgot to add a start to your request
            /// </summary>
            NoStart = 0x0000C,

            /// <summary>
            /// isNo path founded. But could happen only if the road map is incomplete (ex: just one city) or if a road pond has 0 as value (this blocks the way) or possibly if your stop/start is in a hole of your road graph because of pond road types). 
            /// </summary>
            NoPathFound = 0x0000A,

            /// <summary>
            /// Impossible to find a node near your stop. Could happen if you asked a 100km close stop to avoid unreachable stops.
            /// </summary>   
            StopNotAccessible = 0x00009,

            /// <summary>
            /// Impossible to find a node near your start. Could happen if you asked a 100km close start to avoid unreachable starts.
            /// </summary>
            StartNotAccessible = 0x00008,

            /// <summary>
            /// not used
            /// </summary>
            InternalError = 0x00007,

            /// <summary>
            /// Could happen if your stop SVS radius cannot find a Road Geo Position Ref (does not happen with DataSync as radius >= 50m).
            /// </summary>
            NoGraphForStopSVS = 0x00006,

            /// <summary>
            /// Could happen if your start SVS radius cannot find a Road Geo Position Ref (does not happen with DataSync as radius >= 50m).
            /// </summary>
            NoGraphForStartSVS = 0x00005,

            /// <summary>
            /// Could happen if you asked a geo position with a very small radius that is in a hole of your road graph.
            /// </summary>
            NoNodesInStopSVS = 0x00004,

            /// <summary>
            /// Could happen if you asked a geo position with a very small radius that is in a hole of your road graph.
            /// </summary>
            NoNodesInStartSVS = 0x00003,

            /// <summary>
            /// Invalid road network file should not happen in the current version of the LBS (1.7.0) 
            /// </summary>
            InvalidRoadNetwork = 0x0001,

            /// <summary>
            /// RoadNetwork.Load returns the error code InvalidParameters when the specified file is not found. (new in LBS 1.8.0)
            /// </summary>
            InvalidParameters = 0x00011,

            /// <summary>
            /// Should not happen in the current version of the LBS (1.7.0)
            /// </summary>
            LoadingMapFailed = 0x00010,

            /// <summary>
            /// The requested transport mode has not been loaded in the road network. (you must call GetSupportedTransMode in every case which is pedestrian, car, truck, bike and check boolean support of the trans mode)
            /// </summary>
            TransModeNotSupported = 0x0000B

        };
        #endregion


        #region Constructeur / Destructeur / Overload

        /// <summary>
        /// protected version given by MS for Dispose pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // The native side is released only on the disposing path. A call with false does
            // nothing here.
            if (disposing)
                ReleaseNative();
        }

        /// <summary>
        /// public version given by MS for Dispose pattern
        /// </summary>
        public void Dispose()
        {
            // Runs the release path with disposing set to true.
            Dispose(true);
            // Tells the runtime not to finalize this object, because its native resources were
            // already released by the line above.
            GC.SuppressFinalize(this);
        }

        
        
        #endregion

        #region Set Methods 

        /// <summary>
        /// Provides the possibility to block a road from a geolocation. This method is intented to be called before PlanRoute or PlanRoutes.
        /// </summary>
        /// <param name="location">a road geolocation</param>
        /// <param name="ponderation">the road pond (PondAllHmvTimePonderation or PondTruckTravelTime) to use to set the road to block </param>
        /// <param name="uniDirectional">true if the road to block is one way</param>
        public void SetRoadBlock(GeoRoadLocation location, float ponderation, bool uniDirectional)
        {
            // Forwards with PonderationType.AllPond, so callers of this overload cannot choose a
            // ponderation type. Call it before PlanRoute or PlanRoutes so that the block is part
            // of the calculation.
            SetRoadBlock(location, ponderation, uniDirectional, PonderationType.AllPond);
        }

        /// <summary>
        /// Provides the possibility to block a road from a geolocation. This method is intented to be called before PlanRoute or PlanRoutes.
        /// </summary>
        /// <param name="location">a road geolocation</param>
        /// <param name="ponderation">the road pond (PondAllHmvTimePonderation or PondTruckTravelTime) to use to set the road to block </param>
        public void SetRoadBlock(GeoRoadLocation location, float ponderation)
        {
            // Same as the three-argument overload with uniDirectional passed as false, so the road
            // is not treated as one way. The ponderation type is again fixed to
            // PonderationType.AllPond.
            SetRoadBlock(location, ponderation, false, PonderationType.AllPond);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Calculation of one route for given start and stop and by default: no usage of the start angle and u-turn are by default authorized.
        /// </summary>
        /// <param name="start">start of the route</param>
        /// <param name="stop">stop of the route</param>
        /// <param name="transMode">transport mode used by the route</param>
        /// <param name="criteria">ponderation / criteria used for the calculation. Can be either route2.4 pond (PondAllHmvTimePonderation or PondTruckTravelTime) or route 2.5 criteria (see Chapter 7.2 of the "RoadNavigation_APIdoumentation.pdf")</param>
        /// <returns>true if calculation succeeded.</returns>
        public bool PlanRoute(GeoRoadLocation start, GeoRoadLocation stop, TransMode transMode, byte criteria)
        {
            // The two trailing false arguments give the defaults stated in the summary, no use of
            // the start angle and U-turns allowed. The boolean from the fuller overload is
            // returned unchanged, and the route itself is read afterwards through GetRoute.
            return PlanRoute(start, stop, transMode, criteria, false, false);
        }

        /// <summary>
        /// Calculation of one route per given stop with no usage of the start angle and u-turn are by default authorized.
        /// </summary>
        /// <param name="start">the start of the route</param>
        /// <param name="stops">the stops of the route</param>
        /// <param name="transMode">transport mode used by the route</param>
        /// <param name="criteria">ponderation / criteria used for the calculation. Can be either route2.4 pond (PondAllHmvTimePonderation or PondTruckTravelTime) or route 2.5 criteria (see Chapter 7.2 of the "RoadNavigation_APIdoumentation.pdf")</param>
        /// <returns>true if calculation succeeded</returns>
        public bool PlanRoutes(GeoRoadLocation start, GeoRoadLocation[] stops, TransMode transMode, byte criteria)
        {
            // Same defaults as the single-stop case, two false flags for start angle and U-turn
            // avoidance. This overload produces one route per entry in stops.
            return PlanRoutes(start, stops, transMode, criteria, false, false);
        }

        /// <summary>
        /// Calculation of one route per given start with no usage of the start angle and u-turn are by default authorized.
        /// </summary>
        /// <param name="starts">the starts of the route</param>
        /// <param name="stop">the stop of the route</param>
        /// <param name="transMode">transport mode used by the route</param>
        /// <param name="criteria">ponderation / criteria used for the calculation. Can be either route2.4 pond (PondAllHmvTimePonderation or PondTruckTravelTime) or route 2.5 criteria (see Chapter 7.2 of the "RoadNavigation_APIdoumentation.pdf")</param>
        /// <returns>true if calculation succeeded</returns>
        public bool PlanRoutes(GeoRoadLocation[] starts, GeoRoadLocation stop, TransMode transMode, byte criteria)
        {
            // Unlike the many-stops overload, only one trailing false is passed, because the
            // fuller overload for several starts and one stop takes one flag fewer.
            return PlanRoutes(starts, stop, transMode, criteria, false);
        }


        public bool PlanRoutes(GeoRoadLocation[] via, TransMode transMode, byte criteria, bool useStartAngle, bool avoidUTurns, bool mergeRoutes)
        {
            // Forwards every caller-supplied flag unchanged and adds one more trailing false, so
            // this overload never sets that last option.
            return PlanRoutes(via, transMode, criteria, useStartAngle, avoidUTurns, mergeRoutes, false);
        }

        /// <summary>
        /// Calculation of the route through the given via points with no usage of the start angle and u-turn are by default authorized.
        /// </summary>
        /// <param name="via">the via points of the route</param>
        /// <param name="transMode">transport mode used by the route</param>
        /// <param name="criteria">ponderation / criteria used for the calculation. Can be either route2.4 pond (PondAllHmvTimePonderation or PondTruckTravelTime) or route 2.5 criteria (see Chapter 7.2 of the "RoadNavigation_APIdoumentation.pdf")</param>
        /// <returns>true if calculation succeeded</returns>
        public bool PlanRoutes(GeoRoadLocation[] via, TransMode transMode, byte criteria)
        {
            // All three flags are false: no start angle, U-turns allowed and mergeRoutes off. The
            // via points are therefore not requested as a single merged route.
            return PlanRoutes(via, transMode, criteria, false, false, false);
        }

        /// <summary>
        /// Get the calculated Route 
        /// </summary>
        /// <returns>returns the calculated route or null if no route exists</returns>
        public Route GetRoute()
        {
            // Always reads the route at index 0. After a PlanRoutes call that produced several
            // routes, this returns only the first of them, and the others need the indexed
            // GetRoute overload.
            return GetRoute(0);
        }
        #endregion
        #region Friend Methods

        /// <summary>
        /// Provides a pointer on the native road network object. This method is intended to be used by the CSharpInterface only (this method cannot be automated using SWIG without changing his visibility with HIDE ACTIVE CONFIG_).
        /// </summary>
        /// <returns></returns>
        internal unsafe CBPlanner* getNativeObject()
        {
            // Returns the stored raw pointer as it is. The native object still belongs to this
            // Planner, so the caller must not free it and should not keep it past Dispose.
            return mPlanner;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Native planner object that every planning call works on and that getNativeObject hands
        /// out.
        /// </summary>
        unsafe CBPlanner* mPlanner;
        /// <summary>
        /// Second raw native pointer, held next to mPlanner and owned by this object in the same
        /// way.
        /// </summary>
        unsafe CBDateTime* mDeptTime;
        VehicleProfile mVProf;
        RoadNetwork mRoadNetwork;
        #endregion
    }
}
