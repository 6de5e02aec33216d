using System.IO;
using ProtoBuf;
using Xunit;

public class ProtocolTests {

    static T RoundTrip<T>(T msg, out byte[] bytes) {
        using (MemoryStream ms = new MemoryStream()) {
            Serializer.Serialize(ms, msg);
            bytes = ms.ToArray();
            ms.Position = 0;
            return Serializer.Deserialize<T>(ms);
        }
    }

    [Fact]
    public void RequiredFieldIsWrittenEvenAtZero() {
        byte[] bytes;
        RoundTrip(new Protocol.EmptyMsg { holder = 0 }, out bytes);
        Assert.Equal(new byte[] { 0x08, 0x00 }, bytes);
        Assert.Equal(1001, RoundTrip(new Pprotocol.SampleMsg { msg_id = 1001 }, out bytes).msg_id);
    }

    [Fact]
    public void UndeclaredFieldsSurviveARoundTrip() {
        // field 1 = 7, then field 5 (varint 300) that the contract does not declare
        byte[] wire = { 0x08, 0x07, 0x28, 0xAC, 0x02 };
        Pprotocol.SampleMsg msg = Serializer.Deserialize<Pprotocol.SampleMsg>(new MemoryStream(wire));
        Assert.Equal(7, msg.msg_id);
        byte[] again;
        RoundTrip(msg, out again);
        Assert.Equal(wire, again);
    }

    [Fact]
    public void EnumsKeepTheirWireValues() {
        Assert.Equal(1005, (int)Protocol.MsgID.ERIC_TEST);
        Assert.Equal(2, (int)Pprotocol.SampleEnum.Second);
        byte[] bytes;
        RoundTrip(Protocol.MsgID.CLIENT_DISCONNECT, out bytes);
        Assert.Equal(Protocol.MsgID.CLIENT_DISCONNECT, Serializer.Deserialize<Protocol.MsgID>(new MemoryStream(bytes)));
    }
}
