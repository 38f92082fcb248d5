/*
 * Derives the address parts of a map-matched position: city, civic number, postal code, road label
 * and the side the address lies on. Each side-dependent method prefers the data on the side the
 * point was matched on and falls back to the opposite side. Any Side other than LEFT is treated as
 * right. When neither side has data, GetCity and GetPostalCode return an empty string,
 * GetCivicNumber returns zero and GetAddressRoadSide returns RIGHT.
 */
using Lantedor.Resources;
using RenteRen.Geocoding;
using System.Linq;

namespace Lantedor.Mapping.Engine.CalveRix
{
  /// <summary>
  /// Provide helper method to fetch information from a GeoMapMatchedPoint
  /// </summary>
  public static class GeoMapMatchedPointExtension
  {
    /// <summary>
    /// If there are multiple cities, take the first one
    /// </summary>
    public static string GetCity(this GeoMapMatchedPoint matchPt)
    {
      // Stays null until a non-null admin path is found. A LEFT match tries the left path first;
      // any other side tries the right path first.
      var cityAdminPath = default(GeoAdminPath);
      if (matchPt.Side == GeoRoadLocation.RoadSide.Left)
      {
        if (matchPt.LeftAdminPath != null)
        {
          cityAdminPath = matchPt.LeftAdminPath;
        }
        else if (matchPt.RightAdminPath != null)
        {
          cityAdminPath = matchPt.RightAdminPath;
        }
      }
      else
      {
        if (matchPt.RightAdminPath != null)
        {
          cityAdminPath = matchPt.RightAdminPath;
        }
        else if (matchPt.LeftAdminPath != null)
        {
          cityAdminPath = matchPt.LeftAdminPath;
        }
      }

      // Neither side carries an admin path.
      if (cityAdminPath == null)
      {
        return string.Empty;
      }

      // Walks the admin areas in path order and stops at the first one with class 1119, so when
      // several areas match, the earliest wins.
      foreach (GeoAdminArea admin in cityAdminPath)
      {
        //RenteRen.Carto.Constants.ClassID class id for city's name containing "1119"
        if (admin.ClassID == RenteRen.Carto.Constants.ClassID.AreaOrder8)
        {
          return admin.Name;
        }
      }

      // No area of that class is in the path.
      return string.Empty;
    }

    /// <summary>
    /// If there are multiple civic number, take the first one
    /// </summary>
    public static uint GetCivicNumber(this GeoMapMatchedPoint matchPt)
    {
      // Zero means no civic number, because only values above zero are taken from either side.
      uint civicNumber = 0;

      if (matchPt.Side == GeoRoadLocation.RoadSide.Left)
      {
        if (matchPt.LeftStreetNum > 0)
        {
          civicNumber = matchPt.LeftStreetNum;
        }
        else if (matchPt.RightStreetNum > 0)
        {
          civicNumber = matchPt.RightStreetNum;
        }
      }
      else
      {
        if (matchPt.RightStreetNum > 0)
        {
          civicNumber = matchPt.RightStreetNum;
        }
        else if (matchPt.LeftStreetNum > 0)
        {
          civicNumber = matchPt.LeftStreetNum;
        }
      }

      return civicNumber;
    }

    /// <summary>
    /// If there are multiple zip codes, take the last one
    /// </summary>
    public static string GetPostalCode(this GeoMapMatchedPoint matchPt)
    {
      string postalCode = string.Empty;

      if (matchPt.Side == GeoRoadLocation.RoadSide.Left)
      {
        if (!string.IsNullOrWhiteSpace(matchPt.LeftPostalCode))
        {
          postalCode = matchPt.LeftPostalCode;
        }
        else if (!string.IsNullOrWhiteSpace(matchPt.RightPostalCode))
        {
          postalCode = matchPt.RightPostalCode;
        }
      }
      else
      {
        if (!string.IsNullOrWhiteSpace(matchPt.RightPostalCode))
        {
          postalCode = matchPt.RightPostalCode;
        }
        else if (!string.IsNullOrWhiteSpace(matchPt.LeftPostalCode))
        {
          postalCode = matchPt.LeftPostalCode;
        }
      }

      // Several codes are joined by slashes and only the last is kept, e.g. "A/B" becomes "B". A
      // single code has no slash and passes through unchanged.
      if (postalCode.Contains('/')) //Multiple values
      {
        postalCode = postalCode.Split('/').Last();
      }

      return postalCode;
    }

    /// <summary>
    /// If the segment is a Motorway, return its route number otherwise give the street name
    /// </summary>
    public static string GetRoadName(this GeoMapMatchedPoint matchPt)
    {
      string roadname;
      // The road type is extracted from the class ID and compared with RoadType values.
      // Roundabouts and slip roads get fixed localized labels instead of map names, and motorways
      // get their route number.
      if (RenteRen.Carto.Constants.ClassID.GetRoadType(matchPt.ClassID) == (uint)RoadType.Roundabout)
      {
        roadname = LanguageHelper.GetString(33);
      }
      else if (RenteRen.Carto.Constants.ClassID.GetRoadType(matchPt.ClassID) == (uint)RoadType.SlipRoad)
      {
        roadname = LanguageHelper.GetString(34);
      }
      else if (RenteRen.Carto.Constants.ClassID.GetRoadType(matchPt.ClassID) == (uint)RoadType.Motorway)
      {
        roadname = matchPt.RouteNumber;
      }
      else
      {
        roadname = matchPt.RoadName;
      }

      return roadname;
    }

    /// <summary>
    /// Returns the side whose number GetCivicNumber would use, following the same preference order,
    /// so the two always agree. RIGHT is also the fallback when no side has a number.
    /// </summary>
    public static GeoRoadLocation.RoadSide GetAddressRoadSide(this GeoMapMatchedPoint matchPt)
    {
      if (matchPt.Side == GeoRoadLocation.RoadSide.Left)
      {
        if (matchPt.LeftStreetNum > 0)
        {
          return GeoRoadLocation.RoadSide.Left;
        }
        if (matchPt.RightStreetNum > 0)
        {
          return GeoRoadLocation.RoadSide.Right;
        }
        // Neither side is numbered.
        return GeoRoadLocation.RoadSide.Right;
      }

      if (matchPt.RightStreetNum > 0)
      {
        return GeoRoadLocation.RoadSide.Right;
      }
      if (matchPt.LeftStreetNum > 0)
      {
        return GeoRoadLocation.RoadSide.Left;
      }
      return GeoRoadLocation.RoadSide.Right;
    }
  }
}
