namespace ProtoBuf
{
	/// <summary>
	/// Specifies the method used to process fields.
	/// </summary>
	/// <remarks>This should be treated with care since it essentially defines the wire-format
	/// of the message.</remarks>
	public enum WireType
	{
		/******************************************************
		 *  DO NOT CHANGE ANY OF THESE VALUES - DUE TO THE WIRE FORMAT
		 * ****************************************************/

		/// <summary>
		/// Used for all internal/virtual fields.
		/// </summary>
		None = -1,
		/// <summary>
		/// Base-128 variable-length encoding (fixed32, int32, uint32, fixed64, int64, uint64).
		/// </summary>
		Variant = 0,
		/// <summary>
		/// Indicates a fixed-length value of 8 bytes.
		/// </summary>
		Fixed64 = 1,
		/// <summary>
		/// Indicates a string/sequence with a variant length prefix.
		/// </summary>
		String = 2,
		/// <summary>
		/// Indicates the start of a group.
		/// </summary>
		StartGroup = 3,
		/// <summary>
		/// Indicates the end of a group.
		/// </summary>
		EndGroup = 4,
		/// <summary>
		/// Indicates a fixed-length value of 4 bytes.
		/// </summary>
		Fixed32 = 5,
		/// <summary>
		/// Not a protobuf wire type: it lies outside the 3-bit range 0 to 7 and is used internally
		/// to ask for zig-zag variant encoding.
		/// </summary>
		SignedVariant = 8
	}
}
