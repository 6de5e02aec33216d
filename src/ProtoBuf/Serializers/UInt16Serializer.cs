namespace ProtoBuf.Serializers
{
    using System;
    using ProtoBuf.Meta;


    internal class UInt16Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(ushort);
        public UInt16Serializer(ProtoBuf.Meta.TypeModel model) {}
        public virtual Type ExpectedType => expectedType;
        bool IProtoSerializer.RequiresOldValue => false;
        bool IProtoSerializer.ReturnsValue => true;
        /// <summary>
        /// Read always builds a fresh ushort from the reader; no earlier value is merged, so
        /// RequiresOldValue is false and value arrives null.
        /// </summary>
        public virtual object Read(object value, ProtoReader source) {
            System.Diagnostics.Debug.Assert(value == null); // since replaces
            return source.ReadUInt16();
        }
        public virtual void Write(object value, ProtoWriter dest) {
            ProtoWriter.WriteUInt16((ushort)value, dest);
        }
    }
}
