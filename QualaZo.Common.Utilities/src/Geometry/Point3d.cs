/*
 * A mutable 3D point value type. Adding or subtracting a Vector3d moves the point, and subtracting
 * two points gives the displacement vector between them.
 */
namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// a three-dimensional point
    /// </summary>
    public struct Point3d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3d(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;

        }
        public Vector3d ToVector()
        {
            return new Vector3d(X, Y, Z);
        }

        public static Point3d operator +(Point3d p, Vector3d v)
        {
            return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }
        public static Point3d operator -(Point3d p, Vector3d v)
        {
            return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }
        /// <summary>
        /// The result points from the origin point to the destination point, e.g. (5,2,0) minus
        /// (1,1,0) gives (4,1,0).
        /// </summary>
        public static Vector3d operator -(Point3d destinationPoint, Point3d originPoint)
        {
            return new Vector3d(destinationPoint.X - originPoint.X, destinationPoint.Y - originPoint.Y, destinationPoint.Z - originPoint.Z);
        }
    }
}
