using System;


/// <summary>
/// Provide value type
/// </summary>
public enum SsKeyValueType
{
	Decode,
	Decode2,
	Decode4,
	Float,
	Int,
	User,
	Sound,
	Param,
}

/// <summary>
/// Provide cast type
/// </summary>
public enum SsKeyCastType
{
	Default,
	ToFloat,
	ToDecode2,
	ToDecode4,
	ToByte,
	ToInt,
}

/// <summary>
///  key attribute description for template operator
/// </summary>
public class SsKeyAttrDesc
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="a">key attribute (SsKeyAttr)</param>
	/// <param name="v">value type (SsKeyValueType)</param>
	/// <param name="c">cast type to use when value type is float (SsKeyCastType)</param>
	public SsKeyAttrDesc( SsKeyAttr a, SsKeyValueType v, SsKeyCastType c )
	{
		Attr = a;
		ValueType = v;
		CastType = c;
	}

	/// <summary>
	/// Get or set key attribute (SsKeyAttr)
	/// </summary>
	public SsKeyAttr Attr
	{
		get; set;
	}

	/// <summary>
	/// Get or set value type (SsKeyValueType)
	/// </summary>
	public SsKeyValueType ValueType
	{
		get; set;
	}

	/// <summary>
	/// Get or set cast type to use when value type is float
	/// </summary>
	public SsKeyCastType CastType
	{
		get; set;
	}

	/// <summary>
	/// Get if interpolation available
	/// </summary>
	public bool NeedsInterpolatable
	{
		get
		{
			// User, Sound and Param return false. Every other value type, including the Decode
			// types, returns true.
			switch ( ValueType ){
			case SsKeyValueType.User:
			case SsKeyValueType.Sound:
			case SsKeyValueType.Param:
				return false;
			default:
				return true;
			}
		}
	}
}
