/*
 * A protobuf-net message whose only field, holder, is required and is written as tag 1 even when
 * zero; unknown fields go to an extension object created on demand.
 */
using ProtoBuf;
using System;

namespace Protocol
{
    [Serializable, ProtoContract(Name = @"EmptyMsg")]
    public class EmptyMsg : IExtensible
    {
        private int _holder;

        private IExtension extensionObject;
        [ProtoMember(1, IsRequired = true, Name = @"holder", DataFormat = DataFormat.TwosComplement)]
        public int holder
        {
            get { return _holder; }
            set { _holder = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
