using System;

namespace ProtoBuf
{
    /// <summary>
    /// Additional (optional) settings when defining members.
    /// </summary>
    [Flags]
    public enum MemberSerializationOptions
    {
        /// <summary>
        /// Default; a basic member with no special behaviours.
        /// </summary>
        None = 0,
        /// <summary>
        /// The value only applies to repeated values: use the packed encoding (more efficient encoding
        /// for primitive data)
        /// </summary>
        Packed = 1,
        /// <summary>
        /// The value is mandatory; deserialization fails if no data is found for it.
        /// </summary>
        Required = 2,
        /// <summary>
        /// The member is serialized with object-reference tracking.
        /// </summary>
        AsReference = 4,
        /// <summary>
        /// Used when the actual type of instance is not an exact match to the property/field
        /// type. In this case, we need to explicitly write the actual type.
        /// </summary>
        DynamicType = 8,
        /// <summary>
        /// An existing list is replaced instead of being appended to.
        /// </summary>
        OverwriteList = 16,
        /// <summary>
        /// Indicates that the AsReference setting was given explicitly.
        /// </summary>
        AsReferenceHasValue = 32
    }
}
