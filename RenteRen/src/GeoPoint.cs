/*
 * Map positions in the engine's integer WGS84 units (GeoPoint, Geo3DPoint with an altitude) and
 * in degrees (GeoDblPoint). Points are equal when every coordinate is equal.
 */
using System;

namespace RenteRen
{
	[Serializable]
	public struct GeoPoint
	{
		public int x;
		public int y;

		public GeoPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X { get { return x; } set { x = value; } }

		public int Y { get { return y; } set { y = value; } }

		public static bool operator ==(GeoPoint p1, GeoPoint p2)
		{
			return p1.x == p2.x && p1.y == p2.y;
		}

		public static bool operator !=(GeoPoint p1, GeoPoint p2)
		{
			return !(p1 == p2);
		}

		public override bool Equals(object obj)
		{
			return obj is GeoPoint && this == (GeoPoint)obj;
		}

		public override int GetHashCode()
		{
			return x ^ (y << 16) ^ (y >> 16);
		}

		public override string ToString()
		{
			return string.Format("({0},{1})", x, y);
		}
	}

	[Serializable]
	public struct GeoDblPoint
	{
		public double x;
		public double y;

		public GeoDblPoint(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public double X { get { return x; } set { x = value; } }

		public double Y { get { return y; } set { y = value; } }

		public override string ToString()
		{
			return string.Format("({0},{1})", x, y);
		}
	}

	[Serializable]
	public struct Geo3DPoint
	{
		public int x;
		public int y;
		public int z;

		public Geo3DPoint(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static bool operator ==(Geo3DPoint p1, Geo3DPoint p2)
		{
			return p1.x == p2.x && p1.y == p2.y && p1.z == p2.z;
		}

		public static bool operator !=(Geo3DPoint p1, Geo3DPoint p2)
		{
			return !(p1 == p2);
		}

		public override bool Equals(object obj)
		{
			return obj is Geo3DPoint && this == (Geo3DPoint)obj;
		}

		public override int GetHashCode()
		{
			return x ^ (y << 16) ^ (y >> 16) ^ z;
		}

		public override string ToString()
		{
			return string.Format("({0},{1},{2})", x, y, z);
		}
	}
}
