namespace ProtoBuf
{
    /// <summary>
    /// Token used for tracking recursion when serializing inherrited types.
    /// </summary>
    public struct SubItemToken
    {
        /// <summary>
        /// Only code inside this assembly can create or read it.
        /// </summary>
        internal readonly int value;
        internal SubItemToken(int value) { this.value = value; }
    }
}
