namespace ProtoBuf.Serializers
{
    using System;
    using ProtoBuf.Meta;

    sealed class UInt32Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(uint);
        public UInt32Serializer(ProtoBuf.Meta.TypeModel model) { }
        public System.Type ExpectedType => expectedType;
        bool IProtoSerializer.RequiresOldValue => false;
        /// <summary>
        /// The decoded uint replaces any existing field value, so no old value is asked for and
        /// Read's value argument is expected to be null.
        /// </summary>
        bool IProtoSerializer.ReturnsValue => true;

        public object Read(object value, ProtoReader source)
        {
            System.Diagnostics.Debug.Assert(value == null); // since replaces
            return source.ReadUInt32();
        }
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt32((uint)value, dest);
        }
    }
}
