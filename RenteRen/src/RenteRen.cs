/*
 * Defines seven sealed subclasses of the Attribute base, each holding one value: label, signed,
 * unsigned, float, string, any object, or a byte array. Each constructor passes its own AttType
 * tag and the caller's code to the base. Equality needs the same concrete class, the same
 * inherited mCode and an equal value, with the rule for "equal" set by each value type. Hash codes
 * come from the value alone. Clone builds a new instance with the same code and value. Dispose
 * hands the flag to the base, and only MetaAttribute drops its array first.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace RenteRen
{
	using System;
	using System.Runtime;
	using System.Runtime.ExceptionServices;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Holds an unsigned value like UnsignedAttribute, but is tagged AttType.label, and the two
	/// classes never compare equal to each other.
	/// </summary>
	public sealed class LabelAttribute : Attribute
	{
		private protected uint mValue;

		/// <summary>
		/// Private, so outside code must supply a code and a value.
		/// </summary>
		private LabelAttribute()
		{
		}

		public LabelAttribute(ushort attCode, uint value) : base(Attribute.AttType.label, attCode)
		{
			this.mValue = value;
		}

		public uint Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			LabelAttribute other = null;
			bool result;
			// Any object that is not a LabelAttribute, including an UnsignedAttribute with the
			// same code and value, turns into null here and compares unequal.
			other = obj as LabelAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		/// <summary>
		/// Two null operands are equal; otherwise calls Equals on the left operand, so a null on the
		/// right gives false.
		/// </summary>
		public static bool operator ==(LabelAttribute att1, LabelAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(LabelAttribute att1, LabelAttribute att2)
		{
			return !(att1 == att2);
		}

		/// <summary>
		/// Only the value feeds the hash, so attributes that differ only by code share a bucket;
		/// equal attributes still hash alike because they share a value.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new LabelAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds a signed 32-bit value tagged AttType.signed, and follows the same equality, hash and
	/// clone rules as LabelAttribute.
	/// </summary>
	public sealed class SignedAttribute : Attribute
	{
		private protected int mValue;

		private SignedAttribute()
		{
		}

		public SignedAttribute(ushort attCode, int value) : base(Attribute.AttType.signed, attCode)
		{
			this.mValue = value;
		}

		public int Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			SignedAttribute other = null;
			bool result;
			other = obj as SignedAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		/// <summary>
		/// Null handling matches LabelAttribute: two nulls are equal, and a null only on the right
		/// gives false.
		/// </summary>
		public static bool operator ==(SignedAttribute att1, SignedAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(SignedAttribute att1, SignedAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new SignedAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds an unsigned value tagged AttType.unsigned; it never equals a LabelAttribute, even with
	/// the same code and value.
	/// </summary>
	public sealed class UnsignedAttribute : Attribute
	{
		private protected uint mValue;

		private UnsignedAttribute()
		{
		}

		public UnsignedAttribute(ushort attCode, uint value) : base(Attribute.AttType.unsigned, attCode)
		{
			this.mValue = value;
		}

		public uint Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			UnsignedAttribute other = null;
			bool result;
			other = obj as UnsignedAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		public static bool operator ==(UnsignedAttribute att1, UnsignedAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(UnsignedAttribute att1, UnsignedAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new UnsignedAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds a single-precision value tagged AttType.float, and compares values within a tolerance
	/// instead of exactly.
	/// </summary>
	public sealed class FloatAttribute : Attribute
	{
		private protected float mValue;

		private FloatAttribute()
		{
		}

		public FloatAttribute(ushort attCode, float value) : base(Attribute.AttType.@float, attCode)
		{
			this.mValue = value;
		}

		public float Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			FloatAttribute other = null;
			bool result;
			other = obj as FloatAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				// The tolerance is 2^-23, single-precision machine epsilon, used as an absolute
				// bound: 1e-8 and 5e-8 count as equal, while 1.0 and its next float differ by
				// exactly 2^-23, which is not below it, so they do not. A NaN value makes the
				// difference NaN, so it never equals anything, itself included.
				result = ((this.mCode == other.mCode && (double)Math.Abs((float)((double)this.mValue - (double)other.mValue)) < 1.1920928955078125E-07) ? true : false);
			}
			return result;
		}

		public static bool operator ==(FloatAttribute att1, FloatAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(FloatAttribute att1, FloatAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new FloatAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds text tagged AttType.string.
	/// </summary>
	public sealed class StringAttribute : Attribute
	{
		private protected string mValue;

		private StringAttribute()
		{
		}

		public StringAttribute(ushort attCode, string value) : base(Attribute.AttType.@string, attCode)
		{
			this.mValue = value;
		}

		public string Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			StringAttribute other = null;
			bool result;
			other = obj as StringAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				// Both operands are typed string, so == compares content ordinally, not
				// references.
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		public static bool operator ==(StringAttribute att1, StringAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(StringAttribute att1, StringAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new StringAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds any object tagged AttType.any.
	/// </summary>
	public sealed class AnyAttribute : Attribute
	{
		private protected object mValue;

		private AnyAttribute()
		{
		}

		public AnyAttribute(ushort attCode, object value) : base(Attribute.AttType.any, attCode)
		{
			this.mValue = value;
		}

		public object Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			AnyAttribute other = null;
			bool result;
			other = obj as AnyAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				// Both values are typed object, so == compares references: two separately boxed 5s
				// are unequal, while the same boxed instance is equal.
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		public static bool operator ==(AnyAttribute att1, AnyAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(AnyAttribute att1, AnyAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			// Uses the held object's own hash, so its hashing rules apply here.
			return this.mValue.GetHashCode();
		}

		public sealed override object Clone()
		{
			return new AnyAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			return this.mValue.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Holds a byte array tagged AttType.meta; this is the only class here that handles a null
	/// value in hashing and text output.
	/// </summary>
	public sealed class MetaAttribute : Attribute
	{
		private protected byte[] mValue;

		private MetaAttribute()
		{
		}

		public MetaAttribute(ushort attCode, byte[] value) : base(Attribute.AttType.meta, attCode)
		{
			this.mValue = value;
		}

		public byte[] Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				if (this.mValue != null)
				{
					this.mValue = null;
				}
				this.mValue = value;
			}
		}

		public sealed override bool Equals(object obj)
		{
			MetaAttribute other = null;
			bool result;
			other = obj as MetaAttribute;
			if ((object)other == null)
			{
				result = false;
			}
			else
			{
				// Arrays compare by reference, so two arrays with the same bytes are unequal
				// unless they are the same instance; two null values are equal.
				result = ((this.mCode == other.mCode && this.mValue == other.mValue) ? true : false);
			}
			return result;
		}

		public static bool operator ==(MetaAttribute att1, MetaAttribute att2)
		{
			if ((object)att1 == null)
			{
				return (object)att2 == null;
			}
			return att1.Equals(att2);
		}

		public static bool operator !=(MetaAttribute att1, MetaAttribute att2)
		{
			return !(att1 == att2);
		}

		public sealed override int GetHashCode()
		{
			int result;
			// A null array hashes to 0; otherwise the hash follows the array reference and not its
			// contents.
			if (this.mValue != null)
			{
				result = this.mValue.GetHashCode();
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public sealed override object Clone()
		{
			// The clone shares the same array instance, so it compares equal to the original, and
			// changing a byte through either one shows in both.
			return new MetaAttribute(this.mCode, this.mValue);
		}

		public sealed override string ToString()
		{
			string result;
			if (this.mValue != null)
			{
				// An array's ToString gives its type name, not its bytes; a null array gives an
				// empty string.
				result = this.mValue.ToString();
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Drops the reference to the array so this attribute no longer holds it.
		/// </summary>
		private void ReleaseValue()
		{
			if (this.mValue != null)
			{
				this.mValue = null;
				this.mValue = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The finally makes the base dispose run even if releasing the value throws.
					this.ReleaseValue();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// On the finalizer path the array is left alone and only the base is told.
				base.Dispose(false);
			}
		}
	}
}
