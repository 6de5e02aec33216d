using System;

namespace ProtoBuf
{
	/// <summary>
	/// Controls how data is serialized; in particular it is used to distinguish
	/// between zig-zag encoding and the default sign-extension encoding for
	/// Int16, Int32 and Int64.
	/// </summary>
	public enum DataFormat
	{
		/// <summary>
		/// The standard encoding for the data type is used.
		/// </summary>
		Default,
		/// <summary>
		/// Signed integers are zig-zag encoded, so that values of small magnitude
		/// take little space whatever their sign.
		/// </summary>
		ZigZag,
		/// <summary>
		/// Signed integers are written as two's complement variants; negative values
		/// therefore always take the full length.
		/// </summary>
		TwosComplement,
		/// <summary>
		/// Numeric values are written with a fixed size instead of a variant length.
		/// </summary>
		FixedSize,
		/// <summary>
		/// Sub-messages are written as groups (start/end markers) instead of length-prefixed data.
		/// </summary>
		Group
	}
}
