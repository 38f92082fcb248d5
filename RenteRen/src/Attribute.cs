/*
 * Base of the map attributes: a type tag and the attribute code; each subclass holds its value,
 * compares and clones it.
 */
using System;

namespace RenteRen
{
	public abstract class Attribute : IDisposable, ICloneable
	{
		public enum AttType
		{
			Key,
			label,
			signed,
			unsigned,
			@float,
			@string,
			any,
			meta
		}

		private protected AttType mType;
		protected ushort mCode;

		protected Attribute()
		{
		}

		protected Attribute(AttType type, ushort attCode)
		{
			mType = type;
			mCode = attCode;
		}

		public AttType Type
		{
			get { return mType; }
		}

		public ushort Code
		{
			get { return mCode; }
		}

		public abstract object Clone();

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
