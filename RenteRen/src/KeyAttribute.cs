using System;

namespace RenteRen
{
/// <summary> A sealed class implementing the Key attribute, holding an unsigned key value.</summary>
public sealed class KeyAttribute : Attribute
{
	/// <summary> Private constructor</summary>
	private KeyAttribute()
	{
	}

	/// <summary> Constructor</summary>
	public KeyAttribute(ushort attCode, UInt32 value)
		: base((Attribute.AttType.Key), attCode)
	{
		mValue = value;
	}

	/// <summary>Value</summary>
	public UInt32 Value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value;
		}
	}

	/// <summary> Test for equality: Attribute.Equals()</summary>
	public sealed override bool Equals(object obj)
	{
		KeyAttribute keyAtt = obj as KeyAttribute;
		// Any object that is not a KeyAttribute, including null, is unequal.
		if ((object)keyAtt == null) {
			return false;
		}
		// Two keys are equal only when both the attribute code and the value match.
		return (mCode == keyAtt.mCode) && (mValue == keyAtt.mValue);
	}

	/// <summary>Operator</summary>
	public static bool operator ==(KeyAttribute att1, KeyAttribute att2)
	{
		// Two null operands are equal; otherwise calls Equals on the left operand. A null right side
		// gives false.
		if ((object)att1 == null) {
			return (object)att2 == null;
		}
		return att1.Equals(att2);
	}

	/// <summary>Operator</summary>
	public static bool operator !=(KeyAttribute att1, KeyAttribute att2)
	{
		return !(att1 == att2);
	}

	/// <summary> Render a hash code: Attribute.GetHashCode()</summary>
	public sealed override int GetHashCode()
	{
		int rVal;
		// Only the value is hashed. Equal keys always share a value, so they hash alike, and keys
		// that differ only by code simply collide.
		rVal = mValue.GetHashCode();
		return rVal;
	}

	/// <summary> Make a copy: Attribute.Clone()</summary>
	public sealed override Object Clone()
	{
		// A new instance with the same code and value. Later changes to Value on either object do
		// not affect the other.
		return new KeyAttribute(mCode, mValue);
	}

	/// <summary> Convert to string: Attribute.ToString()</summary>
	public sealed override string ToString()
	{
		string rVal;
		// Only the value is rendered, so keys with different codes but the same value print
		// identically.
		rVal = mValue.ToString();
		return rVal;
	}

	/// <summary> Clean up any resources being used.</summary>
	protected sealed override void Dispose(bool disposing)
	{
		// Both branches pass the same flag on to the base, so this override adds no cleanup of its
		// own.
		if (disposing) {
			base.Dispose(true);
		} else {
			base.Dispose(false);
		}
	}
	protected UInt32 mValue;

}
}
