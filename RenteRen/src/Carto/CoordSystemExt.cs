/*
 * Holds a coordinate system, an ellipsoid and a UTM zone as one read-only value, with the checks
 * done in the two constructors. The three-argument constructor keeps the zone only for UTM; for
 * any other system the zone stays 0.
 */
using System;
using Platform;

namespace RenteRen.Carto
{
    public struct CoordSystemExt 
    {
        Constants.CoordSystem mSystem;
        Constants.Ellipsoid mEllipsoid;
        short mUTMZone;

        public CoordSystemExt(Constants.CoordSystem system,
            Constants.Ellipsoid ellipsoid, short UTMZone)
        {
            mSystem = system;
            mEllipsoid = ellipsoid;
            // Set before the check so that every field is assigned in the struct constructor and
            // non-UTM systems store 0.
            mUTMZone = 0;

            if (system == Constants.CoordSystem.UTM)
            {
                // Accepts -60..-1 and 1..60: for example -33 is kept, while 0 and 61 throw.
                if (UTMZone == 0 || UTMZone<-60 || UTMZone>60)
                {
                    throw new ArgumentOutOfRangeException(
                        "UTM zone must be in range [-60,-1] or [1,60] !");
                }
                mUTMZone = UTMZone;
            }
        }

        public CoordSystemExt(Constants.CoordSystem system,
            Constants.Ellipsoid ellipsoid)
        {
            mSystem = system;
            mEllipsoid = ellipsoid;
            mUTMZone = 0;

            // UTM cannot be built without a zone, so it is rejected here.
            if (system == Constants.CoordSystem.UTM)
            {
                throw new ArgumentException(
                    "UTM coordinate system requires an UTM zone !");
            }
        }

        public Constants.CoordSystem System
        {
            get { return mSystem; }
        }

        public Constants.Ellipsoid Ellipsoid
        {
            get { return mEllipsoid; }
        }

        public short UTMZone
        {
            get { return mUTMZone; }
        }
    }
}
