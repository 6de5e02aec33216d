using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Each field or type serializer implements this. Read may return a new object or change the
    /// one passed in, as ReturnsValue and RequiresOldValue report.
    /// </summary>
    internal interface IProtoSerializer
    {
        /// <summary>
        /// The type handled by this serializer.
        /// </summary>
        Type ExpectedType { get; }
        /// <summary>
        /// Writes a value to the stream.
        /// </summary>
        void Write(object value, ProtoWriter dest);
        /// <summary>
        /// Parses a value from the stream.
        /// </summary>
        object Read(object value, ProtoReader source);
        /// <summary>
        /// Indicates whether Read needs the existing value passed in.
        /// </summary>
        bool RequiresOldValue { get; }
        /// <summary>
        /// Indicates whether the type returns a value (true), or simply mutates the input (false).
        /// </summary>
        bool ReturnsValue { get; }
    }
    /// <summary>
    /// Adds object creation and lifecycle callbacks for whole message types.
    /// </summary>
    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        bool HasCallbacks(ProtoBuf.Meta.TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);
        void Callback(object value, ProtoBuf.Meta.TypeModel.CallbackType callbackType, SerializationContext context);
    }

    /// <summary>
    /// Implemented by types that produce their serializer through this property.
    /// </summary>
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
