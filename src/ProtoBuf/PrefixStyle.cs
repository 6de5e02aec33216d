namespace ProtoBuf
{
    /// <summary>
    /// Prefix to length-based data.
    /// </summary>
    public enum PrefixStyle
    {
        /// <summary>
        /// Length-prefixed data is not used.
        /// </summary>
        None,
        /// <summary>
        /// A base-128 encoding is used (the same as the "Base 128 Variants" integer encoding).
        /// This is commonly referred to as "Base 128" encoding.
        /// </summary>
        Base128,
        /// <summary>
        /// A fixed-32 encoding is used (little-endian [LSB first]; the same as the "32-bit" encoding).
        /// </summary>
        Fixed32,
        /// <summary>
        /// A fixed-32 encoding is used (big-endian [MSB first]). This is not intended for routine
        /// use, and is provided only for compatibility with "main-stream" implementations; do
        /// not use unless you know you need this.
        /// </summary>
        Fixed32BigEndian
    }
}
