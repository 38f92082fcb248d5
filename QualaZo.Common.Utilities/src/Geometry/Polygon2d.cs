using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace QualaZo.Common.Utilities.Geometry
{
	/// <summary>
	/// A set of points
	/// </summary>
	[Serializable]
	public class Polygon2d
	{
	    /// <summary>
	    /// The extent is not updated when points are added through this collection. Call
	    /// CompueExtent after changing it.
	    /// </summary>
	    private readonly Collection<Point2d> _points = new Collection<Point2d>();
		private Rectangle2d _extent = Rectangle2d.Empty;

        /// <summary>
		/// Returns the list of points contained in the polygon.
		/// </summary>
	    public Collection<Point2d> Points
	    {
            [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
            get { return _points; }
	    }


        /// <summary>
        /// Returns the extent.
        /// </summary>
        public Rectangle2d Extent
        {
            get { return _extent; }
            set { _extent = value; }
        }

        /// <summary>
        /// Creates an empty polygon.
        /// </summary>
	    public Polygon2d()
	    {
	    }

        /// <summary>
		/// Creates a polygon from a collection of points.
		/// </summary>
		public Polygon2d(IEnumerable<Point2d> pCollection)
		{
            foreach (Point2d point in pCollection)
            {
                _points.Add(point);
            }
            CompueExtent();
		}

        /// <summary>
        /// Creates a polygon from a collection of points and an extent.
        /// </summary>
        public Polygon2d(IEnumerable<Point2d> pCollection, Rectangle2d pExtent)
        {
            foreach (Point2d point in pCollection)
            {
                _points.Add(point);
            }
            // The given extent is stored as supplied and is not checked against the points.
            _extent = pExtent;
        }

		/// <summary>
		/// Computes and returns the extent.
		/// </summary>
		public Rectangle2d CompueExtent()
		{
            // This overwrites any extent set by hand.
            _extent = Rectangle2d.Extent(_points);
		    return _extent;
		}
	}
}
