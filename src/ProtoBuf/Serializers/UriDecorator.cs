using ProtoBuf.Meta;
using System;


namespace ProtoBuf.Serializers
{
    sealed class UriDecorator : ProtoDecoratorBase
    {
        static readonly Type expectedType = typeof(Uri);
        public UriDecorator(TypeModel model, IProtoSerializer tail)
            : base(tail) { }
        public override Type ExpectedType => expectedType;
        public override bool RequiresOldValue => false;
        public override bool ReturnsValue => true;
        public override void Write(object value, ProtoWriter dest)
        {
            // Written as its AbsoluteUri string through the tail serializer, so the Uri must be
            // absolute.
            Tail.Write(((Uri)value).AbsoluteUri, dest);
        }

        public override object Read(object value, ProtoReader source)
        {
            string s = (string)Tail.Read(null, source);
            // An empty string on the wire reads back as null, not as a Uri.
            return s.Length == 0 ? null : new Uri(s);            
        }
    }
}
