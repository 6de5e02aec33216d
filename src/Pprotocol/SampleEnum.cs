namespace Pprotocol {
#if !UNITY
	[global::ProtoBuf.ProtoContract(Name=@"SampleEnum")]
	public enum SampleEnum
	{
		
		[global::ProtoBuf.ProtoEnum(Name=@"Firest", Value=1)]
		Firest = 1,
		
		[global::ProtoBuf.ProtoEnum(Name=@"Second", Value=2)]
		Second = 2
	}
#endif
}
