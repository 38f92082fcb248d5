/*
 * Defines an 8-byte sequential struct holding one tick count, whose copy and destroy steps go
 * through raw pointers to Module1, and a small read-only length and altitude pair that formats
 * itself as text.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CBDateTime
{
	private long mTicks;

	public static unsafe void CopyConstruct(CBDateTime* pThis, CBDateTime* source)
	{
		Module1.CopyConstructCBDateTime(pThis, source);
	}

	public static unsafe void Destruct(CBDateTime* pThis)
	{
		Module1.DestructCBDateTime(pThis);
	}
}

namespace RenteRen.Carto
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using Microsoft.VisualC;

	public struct ElevationData
	{
		internal ushort mLength;

		internal short mAltitude;

		public ElevationData(ushort length, short altitude)
		{
			this.mLength = length;
			this.mAltitude = altitude;
		}

		public ushort Length
		{
			get
			{
				return this.mLength;
			}
		}

		public short Altitude
		{
			get
			{
				return this.mAltitude;
			}
		}

		public override string ToString()
		{
			// Length 40 and altitude -12 give "(40%,-12)"; the percent sign is literal text placed
			// after the length.
			return string.Format("({0}%,{1})", this.mLength, this.mAltitude);
		}
	}
}
