/*
 * Native halves of the routing wrappers: road blocks and route planning, route sheets, the road
 * network, the trip optimizer, toll vehicle profiles and the map builder's dump. The stand-in
 * engine (stubs/RenteRen.Native) plans no route, so planning answers false and gives no route.
 */
using System;
using RenteRen.Geocoding;
using static RenteRen.Carto.Constants;

namespace RenteRen.Routing
{
  public sealed partial class Planner
  {
    public unsafe void SetRoadBlock(GeoRoadLocation location, float ponderation, bool uniDirectional, PonderationType type)
    {
      if (location == null) { throw new ArgumentNullException("location"); }
      if (mPlanner == null) { throw new ObjectDisposedException(""); }
      CBPlanner.SetRoadBlock(mPlanner, location.getNativeObject(), ponderation, uniDirectional, (int)type);
    }

    public bool PlanRoute(GeoRoadLocation start, GeoRoadLocation stop, TransMode transMode, byte criteria, bool useStartAngle, bool avoidUTurns)
    {
      return PlanRoutes(new[] { start, stop }, transMode, criteria, useStartAngle, avoidUTurns, false, false);
    }

    /// <summary>One route from start to each stop.</summary>
    public bool PlanRoutes(GeoRoadLocation start, GeoRoadLocation[] stops, TransMode transMode, byte criteria, bool useStartAngle, bool avoidUTurns)
    {
      if (stops == null) { throw new ArgumentNullException("stops"); }
      bool planned = stops.Length > 0;
      foreach (GeoRoadLocation stop in stops)
        planned &= PlanRoutes(new[] { start, stop }, transMode, criteria, useStartAngle, avoidUTurns, false, false);
      return planned;
    }

    /// <summary>One route from each start to stop.</summary>
    public bool PlanRoutes(GeoRoadLocation[] starts, GeoRoadLocation stop, TransMode transMode, byte criteria, bool useStartAngle)
    {
      if (starts == null) { throw new ArgumentNullException("starts"); }
      bool planned = starts.Length > 0;
      foreach (GeoRoadLocation start in starts)
        planned &= PlanRoutes(new[] { start, stop }, transMode, criteria, useStartAngle, false, false, false);
      return planned;
    }

    /// <summary>A route through every via point in order.</summary>
    public unsafe bool PlanRoutes(GeoRoadLocation[] via, TransMode transMode, byte criteria, bool useStartAngle, bool avoidUTurns, bool mergeRoutes, bool keepPreviousRoutes)
    {
      if (via == null) { throw new ArgumentNullException("via"); }
      if (mPlanner == null) { throw new ObjectDisposedException(""); }
      CBGeoRoadLocation*[] locations = new CBGeoRoadLocation*[via.Length];
      for (int i = 0; i < via.Length; i++)
      {
        if (via[i] == null) { throw new ArgumentNullException("via"); }
        locations[i] = via[i].getNativeObject();
      }
      fixed (CBGeoRoadLocation** natVia = locations)
      {
        return CBPlanner.PlanRoutes(mPlanner, natVia, via.Length, (int)transMode, criteria, useStartAngle, avoidUTurns, mergeRoutes, keepPreviousRoutes);
      }
    }

    public unsafe Route GetRoute(int index)
    {
      if (mPlanner == null) { throw new ObjectDisposedException(""); }
      CBRoute* route = CBPlanner.GetRoute(mPlanner, index);
      return route == null ? null : new Route(this, route);
    }

    private unsafe void ReleaseNative()
    {
      if (mPlanner != null)
        CBPlanner.Delete(mPlanner);
      mPlanner = null;
      if (mDeptTime != null)
      {
        CBDateTime.Destruct(mDeptTime);
        Platform.M.free(mDeptTime);
      }
      mDeptTime = null;
    }
  }

  public sealed partial class Route
  {
    public unsafe RouteSheet BuildRouteSheet(string codeLang, RouteSheet.Verbosity verbosity)
    {
      if (mRoute == null) { throw new ObjectDisposedException(""); }
      CBRouteSheet* rs = CBRoute.BuildRouteSheet(mRoute, codeLang, (int)verbosity);
      return rs == null ? null : new RouteSheet(rs);
    }
  }

  public sealed partial class RouteSheet
  {
    internal unsafe RouteSheet(CBRouteSheet* rs) : this()
    {
      mRS = rs;
    }

    private static unsafe void CBRouteSheetDelete(CBRouteSheet* rs)
    {
      CBRouteSheet.Delete(rs);
    }
  }

  public sealed partial class RoadNetwork
  {
    /// <summary>Builds the road network of the open maps; cacheFileName keeps it on disk.</summary>
    public unsafe bool Build(bool minimizeMemory, string cacheFileName)
    {
      return mRoadNetwork != null && CBRoadNetwork.Build(mRoadNetwork, minimizeMemory, cacheFileName);
    }
  }

  public sealed partial class TripOptimizer
  {
    /// <summary>Orders the locations into the best round; null keeps the locations already set.</summary>
    public unsafe bool PlanOptimizedRound(TransMode transMode, byte criteria, TripMode tripMode, SearchMode searchMode, bool avoidUTurns, GeoRoadLocation[] locations)
    {
      if (mTripOptimizer == null) { throw new ObjectDisposedException(""); }
      return CBTripOptimizer.PlanOptimizedRound(mTripOptimizer, (int)transMode, criteria, (int)tripMode, (int)searchMode, avoidUTurns);
    }
  }

  public partial class TollVehicleProfile
  {
    private bool disposed;
    private unsafe TollAvoidCountry* mAvoid;
    private int mAvoidCount;
    private unsafe void* mNetworksDir;
    private unsafe void* mEdc;
    private unsafe TollNetwork* mNetConstraints;
    private int mNetConstraintsCount;
    private unsafe TollSpecArea* mSpecAreas;
    private int mSpecAreaCount;

    public unsafe TollVehicleProfile() : base(CBVehicleProfile.Create())
    {
    }
  }
}

namespace RenteRen
{
  public sealed partial class SVSBuilder
  {
    /// <summary>Writes the built map to stream, locked with lockKey.</summary>
    public unsafe bool Dump(System.IO.Stream stream, string lockKey, string comment)
    {
      if (stream == null) { throw new ArgumentNullException("stream"); }
      if (mBuilder == null) { throw new ObjectDisposedException(""); }
      byte[] data = CBCartoBuilder.Dump(mBuilder, lockKey, comment, mStateLessDump);
      if (data == null)
        return false;
      stream.Write(data, 0, data.Length);
      return true;
    }
  }
}
