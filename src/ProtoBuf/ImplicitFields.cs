namespace ProtoBuf
{
    /// <summary>
    /// Indicates which fields should be automatically included by protobuf-net.
    /// </summary>
    public enum ImplicitFields
    {
        /// <summary>
        /// No fields (except those explicitly marked as a [ProtoMember]) should be serialized.
        /// </summary>
        None = 0,// implicit=false, all=false,
        /// <summary>
        /// Public fields (and those marked with [ProtoMember]) will be serialized; this
        /// excludes those fields explicitly marked with [ProtoIgnore].
        /// </summary>
        AllPublic = 1,// implicit=true, all=false
        /// <summary>
        /// All fields (public or otherwise), with the exceptions of those explicitly
        /// marked with [ProtoIgnore], will be serialized.
        /// </summary>
        AllFields = 2// implicit=true, all=true
    }
}
