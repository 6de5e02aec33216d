namespace ProtoBuf.Serializers
{
    using System;
    using ProtoBuf.Meta;

    sealed class UInt64Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(ulong);
        public UInt64Serializer(ProtoBuf.Meta.TypeModel model) { }
        public System.Type ExpectedType => expectedType;
        bool IProtoSerializer.RequiresOldValue => false;
        bool IProtoSerializer.ReturnsValue => true;
        /// <summary>
        /// Each read returns a new ulong from the stream instead of updating the previous one,
        /// which is why the incoming value should be null.
        /// </summary>
        public object Read(object value, ProtoReader source)
        {
            System.Diagnostics.Debug.Assert(value == null); // since replaces
            return source.ReadUInt64();
        }
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt64((ulong)value, dest);
        }
    }
}
