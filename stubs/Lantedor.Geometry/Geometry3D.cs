// Stand-in for the maker's Lantedor.Geometry 3D types and matrices: real linear algebra for the
// camera calibration maths (products, inverse, rotations as Z-Y-X angles).
using System;
using System.Globalization;

namespace Lantedor.Geometry
{
    [Serializable]
    public partial struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public Vector3D ToVector()
        {
            return new Vector3D(X, Y, Z);
        }

        public static Vector3D operator -(Point3D a, Point3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Point3D operator -(Point3D a, Vector3D v)
        {
            return new Point3D(a.X - v.X, a.Y - v.Y, a.Z - v.Z);
        }

        public static Point3D operator +(Point3D a, Vector3D v)
        {
            return new Point3D(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
        }
    }

    [Serializable]
    public partial struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double Norm
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public Point3D ToPoint()
        {
            return new Point3D(X, Y, Z);
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3D operator *(double d, Vector3D v)
        {
            return new Vector3D(d * v.X, d * v.Y, d * v.Z);
        }

        public static Vector3D operator *(Vector3D v, double d)
        {
            return d * v;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}, {1}, {2}]", X, Y, Z);
        }
    }

    [Serializable]
    public partial class Matrix
    {
        private readonly double[,] m_values;

        public Matrix(int rowCount, int columnCount)
        {
            m_values = new double[rowCount, columnCount];
        }

        public int RowCount
        {
            get { return m_values.GetLength(0); }
        }

        public int ColumnCount
        {
            get { return m_values.GetLength(1); }
        }

        public double this[int row, int column]
        {
            get { return m_values[row, column]; }
            set { m_values[row, column] = value; }
        }

        public Matrix Clone()
        {
            var clone = new Matrix(RowCount, ColumnCount);
            Array.Copy(m_values, clone.m_values, m_values.Length);
            return clone;
        }

        public Matrix Transpose()
        {
            var result = new Matrix(ColumnCount, RowCount);
            for (var r = 0; r < RowCount; r++)
                for (var c = 0; c < ColumnCount; c++)
                    result[c, r] = this[r, c];
            return result;
        }

        /// <summary>True when the matrix is 3x3, orthonormal and of determinant +1 (within 1e-6).</summary>
        public bool Is3DRotation()
        {
            if (RowCount != 3 || ColumnCount != 3)
                return false;
            var product = this * Transpose();
            for (var r = 0; r < 3; r++)
                for (var c = 0; c < 3; c++)
                    if (Math.Abs(product[r, c] - (r == c ? 1 : 0)) > 1e-6)
                        return false;
            return Math.Abs(Determinant3(this) - 1) < 1e-6;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            if (a.ColumnCount != b.RowCount)
                throw new ArgumentException("Matrix sizes do not match.");
            var result = new Matrix(a.RowCount, b.ColumnCount);
            for (var r = 0; r < a.RowCount; r++)
                for (var c = 0; c < b.ColumnCount; c++)
                {
                    double sum = 0;
                    for (var k = 0; k < a.ColumnCount; k++)
                        sum += a[r, k] * b[k, c];
                    result[r, c] = sum;
                }
            return result;
        }

        public static Matrix operator *(double d, Matrix m)
        {
            var result = m.Clone();
            for (var r = 0; r < m.RowCount; r++)
                for (var c = 0; c < m.ColumnCount; c++)
                    result[r, c] *= d;
            return result;
        }

        public static Vector3D operator *(Matrix m, Vector3D v)
        {
            return new Vector3D(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        public static Vector3D operator *(Matrix m, Point3D p)
        {
            return m * p.ToVector();
        }

        /// <summary>Computes transpose(m) * v, the inverse rotation for a rotation matrix.</summary>
        public static Vector3D MultiplyByTransposedMatrix(Matrix m, Vector3D v)
        {
            return new Vector3D(m[0, 0] * v.X + m[1, 0] * v.Y + m[2, 0] * v.Z,
                                m[0, 1] * v.X + m[1, 1] * v.Y + m[2, 1] * v.Z,
                                m[0, 2] * v.X + m[1, 2] * v.Y + m[2, 2] * v.Z);
        }

        /// <summary>Inverse of a square matrix (Gauss-Jordan with partial pivoting).</summary>
        public static Matrix Inverse(Matrix m)
        {
            var n = m.RowCount;
            if (n != m.ColumnCount)
                throw new ArgumentException("Only a square matrix has an inverse.");
            var a = m.Clone();
            var inv = new Matrix(n, n);
            for (var i = 0; i < n; i++)
                inv[i, i] = 1;
            for (var col = 0; col < n; col++)
            {
                var pivot = col;
                for (var r = col + 1; r < n; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                if (a[pivot, col] == 0)
                    throw new InvalidOperationException("The matrix is singular.");
                SwapRows(a, pivot, col);
                SwapRows(inv, pivot, col);
                var div = a[col, col];
                for (var c = 0; c < n; c++)
                {
                    a[col, c] /= div;
                    inv[col, c] /= div;
                }
                for (var r = 0; r < n; r++)
                {
                    if (r == col) continue;
                    var f = a[r, col];
                    for (var c = 0; c < n; c++)
                    {
                        a[r, c] -= f * a[col, c];
                        inv[r, c] -= f * inv[col, c];
                    }
                }
            }
            return inv;
        }

        /// <summary>R = Rz(angleZ) * Ry(angleY) * Rx(angleX), angles in radians.</summary>
        public static Matrix BuildRotationMatrixZyx(double angleZ, double angleY, double angleX)
        {
            double cz = Math.Cos(angleZ), sz = Math.Sin(angleZ);
            double cy = Math.Cos(angleY), sy = Math.Sin(angleY);
            double cx = Math.Cos(angleX), sx = Math.Sin(angleX);
            var m = new Matrix(3, 3);
            m[0, 0] = cz * cy; m[0, 1] = cz * sy * sx - sz * cx; m[0, 2] = cz * sy * cx + sz * sx;
            m[1, 0] = sz * cy; m[1, 1] = sz * sy * sx + cz * cx; m[1, 2] = sz * sy * cx - cz * sx;
            m[2, 0] = -sy;     m[2, 1] = cy * sx;                m[2, 2] = cy * cx;
            return m;
        }

        /// <summary>Inverse of BuildRotationMatrixZyx.</summary>
        public static void ComputeRotationAngleZyx(Matrix m, out double angleZ, out double angleY, out double angleX)
        {
            angleY = Math.Asin(Math.Max(-1, Math.Min(1, -m[2, 0])));
            if (Math.Abs(Math.Cos(angleY)) > 1e-12)
            {
                angleZ = Math.Atan2(m[1, 0], m[0, 0]);
                angleX = Math.Atan2(m[2, 1], m[2, 2]);
            }
            else
            {
                angleZ = Math.Atan2(-m[0, 1], m[1, 1]);
                angleX = 0;
            }
        }

        private static double Determinant3(Matrix m)
        {
            return m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                 - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                 + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }

        private static void SwapRows(Matrix m, int a, int b)
        {
            if (a == b) return;
            for (var c = 0; c < m.ColumnCount; c++)
            {
                var t = m[a, c];
                m[a, c] = m[b, c];
                m[b, c] = t;
            }
        }
    }

    /// <summary>4x4 rigid transform [R | t] built from a 3x3 rotation and a translation.</summary>
    [Serializable]
    public partial class Homogeneous3DMatrix
    {
        private readonly Matrix m_rotation;
        private readonly Vector3D m_translation;

        public Homogeneous3DMatrix(Matrix rotation, Vector3D translation)
        {
            m_rotation = rotation != null ? rotation.Clone() : new Matrix(3, 3);
            m_translation = translation;
        }

        public void GetMatrixAndVector(out Matrix rotation, out Vector3D translation)
        {
            rotation = m_rotation.Clone();
            translation = m_translation;
        }

        public Point3D Transform(Point3D p)
        {
            return (m_rotation * p.ToVector() + m_translation).ToPoint();
        }
    }

    [Serializable]
    public partial struct Coordinate
    {
        public static readonly Coordinate Empty = new Coordinate();

        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", Latitude, Longitude);
        }
    }
}
