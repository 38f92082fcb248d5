/*
 * Finds the nearest named cross streets ahead of and behind a vehicle on its current road segment.
 * ComputeStreetBlock takes the two end points of the matched segment and uses the vehicle heading
 * to decide which one is ahead. For each end point, it asks the geodecoder which roads meet there.
 * When no differently named road meets at a point, FindIntersection follows connecting segments
 * recursively, with one list of visited segments per direction. The last segment, heading and
 * result are cached, so repeated calls on the same segment with a steady heading return the
 * previous block.
 */
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using Lantedor.Resources;
using RenteRen;
using static RenteRen.Carto.Constants;
using RenteRen.Geocoding;
using System;
using System.Collections.Generic;

namespace Lantedor.Mapping.Engine.CalveRix
{
  class StreetBlockEngine
  {
    #region Fields
    /// <summary>
    /// Together with m_lastHeading and m_lastStreetBlock, forms the cache that lets
    /// ComputeStreetBlock skip the search.
    /// </summary>
    private SVSForm m_lastRoadSegment = null;
    private StreetBlock m_lastStreetBlock;
    private Heading m_lastHeading;
    private readonly GeoDecoder m_geoDecoder = null;
    #endregion Fields

    #region Constructor
    internal StreetBlockEngine(GeoDecoder geoDecoder)
    {
      m_geoDecoder = geoDecoder;
    }
    #endregion Constructor

    /// <summary>
    /// Compute the intersection between the street where the vehicule is located and the only
    /// intersected street according to the vehicleHeading.
    /// </summary>
    /// <param name="matchPt">Vehicle position</param>
    /// <param name="vehicleHeading">The current car heading</param>
    /// <returns>A StreetBlock class which contains the current road name, the forward and backward intersection according to the vehicleHeading.</returns>
    internal StreetBlock ComputeStreetBlock(GeoMapMatchedPoint matchPt, Heading vehicleHeading)
    {
      StreetBlock streetBlock = new StreetBlock();

      if (matchPt != null)
      {
        var roadSegments = SVSForm.Create(matchPt.ObjectID, false);

        if (roadSegments.Length >= 1)
        {
          // A plain absolute difference in degrees, e.g. 90 then 105 gives 15, which reuses the
          // cached block when the segment is unchanged.
          var headingDiff = (short)Math.Abs(m_lastHeading.Degree - vehicleHeading.Degree);

          // Same segment and a heading change under 20 degrees: the cached block is returned
          // without searching.
          if (m_lastRoadSegment != null && roadSegments[0].IsEqualsTo(m_lastRoadSegment) && headingDiff < 20)
            return m_lastStreetBlock;

          m_lastRoadSegment = roadSegments[0];
          m_lastHeading = vehicleHeading;
          m_lastStreetBlock = streetBlock;

          var coordIter = new CoordIterator(roadSegments[0]);
          // With fewer than two coordinates there are no end points, so both intersections stay
          // unset, yet the block is still cached above.
          if (coordIter.RemainingPoints >= 2)
          {
            GeoPoint forwardPoint;
            GeoPoint backwardPoint;
            DetermineForwardBackwardPoint(coordIter, matchPt, vehicleHeading, out forwardPoint, out backwardPoint);
            // Each direction gets its own visited list seeded with the vehicle's segment, so
            // neither search walks back along it and the two searches do not block each other.
            streetBlock.ForwardIntersection = FindIntersection(forwardPoint, matchPt.RoadName, 
                                                                new List<SVSForm>(roadSegments));
            streetBlock.BackwardIntersection = FindIntersection(backwardPoint, matchPt.RoadName, 
                                                                 new List<SVSForm>(roadSegments));
          }
        }
      }
      
      return streetBlock;
    }

    /// <summary>
    /// Only the first and last coordinates are used, since they are the segment's end points where
    /// cross streets can join.
    /// </summary>
    private void DetermineForwardBackwardPoint(CoordIterator coordIter, GeoMapMatchedPoint matchPt, Heading vehicleHeading, out GeoPoint forwardPoint, out GeoPoint backwardPoint)
    {
      //First Point
      coordIter.MoveNext();
      GeoPoint firstPoint = new GeoPoint(coordIter.X, coordIter.Y);

      while (coordIter.MoveNext()) { } //Go to the last coord

      //Last Point
      GeoPoint secondPoint = new GeoPoint(coordIter.X, coordIter.Y);

      if (IsForwardPoint(matchPt, firstPoint, vehicleHeading))
      {
        forwardPoint = firstPoint;
        backwardPoint = secondPoint;      
      }
      else
      {
        forwardPoint = secondPoint;
        backwardPoint = firstPoint;
      }
    }

    private bool IsForwardPoint(GeoMapMatchedPoint matchPt, GeoPoint geoPoint, Heading vehicleHeading)
    {
      // Builds a unit vector from the vehicle to the end point so its heading can be compared with
      // the vehicle heading.
      var v = new Vector2D(geoPoint.X - matchPt.Position.X, geoPoint.Y - matchPt.Position.Y);
      v.Length = 1;

      // A difference within 90 degrees means the point lies ahead, e.g. a vehicle heading of 10
      // and a point heading of 60 differ by 50.
      var diff = Math.Abs((vehicleHeading.Degree) - v.Heading.Degree) % 360;
      if (diff > 180)
        diff = 360 - diff;
      if (diff <= 90)
        return true;
      else
        return false;
    }

    #region Recursive method that will determine the forward point recursively
    /// <summary>
    /// Returns one of four results. It gives the first road name at the point that differs from
    /// originRoadName, the origin name when no other road meets there, the origin name plus a
    /// branch label when three or more arms share it, or an empty string. Recursion enters only
    /// segments missing from inspectedSegments and adds each one before descending, so the walk
    /// ends once every reachable named or roundabout segment has been visited.
    /// </summary>
    private string FindIntersection(GeoPoint intersectionPoint, string originRoadName, List<SVSForm> inspectedSegments)
    {     
      //Search a potial intersection point.
      var roads = m_geoDecoder.Find(intersectionPoint, 1, new GeoDefaultRoadFilter(), new RoadNameAttFilter());
      // One road or none means only the origin road is here, so the origin name ends this branch;
      // it is non-empty whenever the origin name is.
      if (roads.Length <= 1)
        return originRoadName;

      //If 3 and more arm for the same road name it is a branch.
      if (IsABranch(roads, originRoadName))
      {
        return originRoadName + " " + LanguageHelper.GetString(35);
      }

      //Search a road name
      for (int i = roads.Length - 1; i >= 0; i--)
      {
        // Roads are scanned from last to first, and the first name that differs from the origin
        // wins. Motorways are compared by route number, as GetRoadName returns it.
        string otherRoadName = GetRoadName(roads[i].Attributes, roads[i].ClassID);
        if (!(string.IsNullOrEmpty(otherRoadName)) && originRoadName != otherRoadName)
        {
          return otherRoadName;
        }
      }

      //If no road name found, search on the road segment not already inspected.
      foreach (var currentRoad in roads)
      {
        var roadSegments = SVSForm.Create(currentRoad.ObjectID, false);

        if (roadSegments.Length >= 1)
        {
          if (inspectedSegments.Find(segment => segment.IsEqualsTo(roadSegments[0])) == null) //inspected the road segment
          {
            // Unnamed segments are skipped unless they are roundabouts, so the walk can pass
            // through a roundabout to the roads leaving it.
            if (!string.IsNullOrEmpty(GetRoadName(currentRoad.Attributes, currentRoad.ClassID)) || (ClassID.GetRoadType(currentRoad.ClassID) == (uint)RoadType.Roundabout))
            {
              // The segment's far end, away from this point, is where the next search happens.
              GeoPoint nextPoint = FindNextIntersectionPoint(intersectionPoint, new CoordIterator(roadSegments[0]));
              inspectedSegments.Add(roadSegments[0]);

              string otherRoadName = FindIntersection(nextPoint, originRoadName, inspectedSegments);
              // A non-empty result from the deeper search ends the whole search; an empty one
              // moves on to the next road.
              if (!string.IsNullOrEmpty(otherRoadName))
              {
                return otherRoadName;
              }
            }
          }
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Three or more arms that all carry the origin name count as a branch of the same road; fewer
    /// arms never do.
    /// </summary>
    private bool IsABranch(GeoDecoderItem[] roads, string originRoadName)
    {
      if (roads.Length >= 3)
      {
        //check if all the roads name are the same.
        foreach (var currentRoad in roads)
        {
          if (GetRoadName(currentRoad.Attributes, currentRoad.ClassID) != originRoadName)
            return false;
        }

        return true;
      }
      else
      {
        return false;
      }
    }
    
    /// <summary>
    /// Picks the segment end point farther from current, e.g. distances of 5 and 80 give the second
    /// point. On a tie, the first end point is returned.
    /// </summary>
    private GeoPoint FindNextIntersectionPoint(GeoPoint current, CoordIterator possiblePoints)
    {
      //First Point
      possiblePoints.MoveNext();
      GeoPoint firstPoint = new GeoPoint(possiblePoints.X, possiblePoints.Y);
    
      while (possiblePoints.MoveNext()) { } //Go to the last coord

      //Last Point
      GeoPoint secondPoint = new GeoPoint(possiblePoints.X, possiblePoints.Y);     
      
      double firstDistance = CalveRixHelper.DistanceBetweenGeoPoints(current, firstPoint);
      double secondDistance = CalveRixHelper.DistanceBetweenGeoPoints(current, secondPoint);

      if (firstDistance >= secondDistance)
        return firstPoint;
      
      return secondPoint;
    }
    #endregion Recursive method that will determine the forward point recursively

    #region helper method
    /// <summary>
    /// Reads only the two attributes that RoadNameAttFilter keeps. Motorways, and roads whose name
    /// is empty, fall back to the route number.
    /// </summary>
    private string GetRoadName(RenteRen.Attribute[] attributes, uint classId)
    {
      string roadName = CalveRixHelper.GetAttribute(attributes, AttCode.Name);

      if (string.IsNullOrEmpty(roadName) || ClassID.GetRoadType(classId) == (uint)RoadType.Motorway)
      {
        roadName = CalveRixHelper.GetAttribute(attributes, AttCode.RouteNumber);
      }

      return roadName;
    }
    #endregion helper method
  }

  #region Filters
  /// <summary>
  /// Restricts geodecoder results to the road network, excluding ferries and pedestrian ways, so
  /// those never count as cross streets.
  /// </summary>
  internal class GeoDefaultRoadFilter : ClassIDFilter
  {
    public override bool Accept(uint classId)
    {
      return (ClassID.IsRoadNetwork(classId)
              && ClassID.GetRoadType(classId) != (uint)RoadType.Ferry
              && ClassID.GetRoadType(classId) != (uint)RoadType.Pedestrian);
    }
  }

  /// <summary>
  /// Limits the decoded attributes to road name and route number, the only ones GetRoadName reads.
  /// </summary>
  internal class RoadNameAttFilter : AttributeFilter
  {
    public override bool Accept(ushort attCode)
    {
      return attCode == AttCode.Name ||
              attCode == AttCode.RouteNumber;
    }
  }
  #endregion
}
