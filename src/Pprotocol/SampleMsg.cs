/*
 * A protobuf-net message with one required int field, msg_id, written as tag 1 in plain varint
 * form, so a negative id takes ten bytes; unknown fields are kept in an extension object created
 * on demand.
 */
using ProtoBuf;
using System;

namespace Pprotocol
{
    [Serializable, ProtoContract(Name = @"SampleMsg")]
    public class SampleMsg : IExtensible
    {
        public SampleMsg() { }
        private int _msg_id;
        [ProtoMember(1, IsRequired = true, Name = @"msg_id", DataFormat = DataFormat.TwosComplement)]
        public int msg_id
        {
            get { return _msg_id; }
            set { _msg_id = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

}
