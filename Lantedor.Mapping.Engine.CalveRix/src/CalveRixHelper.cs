/*
 * Small helpers over map data: the distance between two map points in map units, and the text of
 * a string attribute picked out of a decoded attribute list by its code.
 */
using RenteRen;
using System;

namespace Lantedor.Mapping.Engine.CalveRix
{
  internal static class CalveRixHelper
  {
    /// <summary>
    /// Straight-line distance in map units, e.g. (0,0) to (3,4) gives 5.
    /// </summary>
    internal static double DistanceBetweenGeoPoints(GeoPoint first, GeoPoint second)
    {
      double dx = (double)second.X - first.X;
      double dy = (double)second.Y - first.Y;
      return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Value of the first string attribute with this code, or an empty string when there is none.
    /// </summary>
    internal static string GetAttribute(RenteRen.Attribute[] attributes, ushort code)
    {
      if (attributes != null)
      {
        foreach (RenteRen.Attribute attribute in attributes)
        {
          StringAttribute stringAttribute = attribute as StringAttribute;
          if (stringAttribute != null && stringAttribute.Code == code)
            return stringAttribute.Value ?? string.Empty;
        }
      }
      return string.Empty;
    }
  }
}
