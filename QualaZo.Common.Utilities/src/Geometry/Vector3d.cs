using System;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// A three-dimensional vector, the difference of two <see cref="Point3d"/>.
    /// </summary>
    [Serializable]
    public struct Vector3d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3d(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
