namespace RenteRen.Routing
{
    public sealed partial class Route
    {
        internal Planner mPlanner;
        unsafe private CBRoute* mRoute;
        
        #region Properties

        private GeoRect mBbox;

        /// <summary>
        /// Builds a RouteSheet of the route using a cultural language code.
        /// Low verbosity by default.
        /// </summary>
        /// <param name="codeLang">code for a language.</param>
        public RouteSheet BuildRouteSheet(string codeLang)
        {
            // The two overloads funnel into the two-argument form, so verbosity handling and
            // language lookup live in one place.
            return BuildRouteSheet(codeLang, RouteSheet.Verbosity.Low);
        }

        /// <summary>
        /// Builds a RouteSheet of the route.
        /// Low verbosity by default, and no language code.
        /// </summary>
        public RouteSheet BuildRouteSheet()
        {
            // A null language code is passed through unchanged; how it is resolved is left to the
            // two-argument overload.
            return BuildRouteSheet(null, RouteSheet.Verbosity.Low);
        }


        #endregion
        #region Constructors
        unsafe internal Route(Planner planner, CBRoute* route)
        {
            mPlanner = planner;
            mRoute = route;
        }
        /// <summary>
        /// Leaves both the planner and the native pointer null, so getNativeRoute returns null for
        /// a route built this way.
        /// </summary>
        unsafe internal Route()
        {
            mPlanner = null;
            mRoute = null;
        }
        #endregion
        #region Getters
        /// <summary>
        /// Returns the raw pointer without copying it; the Route keeps holding the same address.
        /// </summary>
        unsafe internal CBRoute* getNativeRoute()
        {
            return mRoute;
        }
        #endregion
    }
}
