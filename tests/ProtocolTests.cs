/*
 * Pins the protobuf wire format of the message and enum contracts: each test goes through
 * RoundTrip, which also hands back the exact bytes written, and compares them with hand-built byte
 * arrays, so any change to field numbers, required flags, unknown-field handling or enum values
 * fails here.
 */
using System.IO;
using ProtoBuf;
using Xunit;

public class ProtocolTests {

    static T RoundTrip<T>(T msg, out byte[] bytes) {
        using (MemoryStream ms = new MemoryStream()) {
            Serializer.Serialize(ms, msg);
            bytes = ms.ToArray();
            // Serialize leaves the stream at its end; without the rewind Deserialize would read
            // nothing.
            ms.Position = 0;
            return Serializer.Deserialize<T>(ms);
        }
    }

    [Fact]
    public void RequiredFieldIsWrittenEvenAtZero() {
        byte[] bytes;
        RoundTrip(new Protocol.EmptyMsg { holder = 0 }, out bytes);
        // 0x08 is the key of field 1 as a varint and 0x00 its value, so a zero is written rather
        // than skipped.
        Assert.Equal(new byte[] { 0x08, 0x00 }, bytes);
        RoundTrip(new Pprotocol.SampleMsg(), out bytes);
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
        RoundTrip(Serializer.Deserialize<Protocol.EmptyMsg>(new MemoryStream(wire)), out again);
        Assert.Equal(wire, again);
    }

    [Fact]
    public void EnumsKeepTheirWireValues() {
        Assert.Equal(new[] { 1000, 1001, 1002, 1003, 1004, 1005 }, (int[])System.Enum.GetValues(typeof(Protocol.MsgID)));
        Assert.Equal(new[] { 1, 2 }, (int[])System.Enum.GetValues(typeof(Pprotocol.SampleEnum)));
        byte[] bytes;
        // on the wire as their declared values: 1003 and 2 as varints in field 1
        Assert.Equal(Protocol.MsgID.CLIENT_DISCONNECT, RoundTrip(Protocol.MsgID.CLIENT_DISCONNECT, out bytes));
        // 1003 as a varint: 0xEB carries the low seven bits (107) with the continuation bit, and
        // 0x07 adds 7 × 128 = 896.
        Assert.Equal(new byte[] { 0x08, 0xEB, 0x07 }, bytes);
        Assert.Equal(Pprotocol.SampleEnum.Second, RoundTrip(Pprotocol.SampleEnum.Second, out bytes));
        Assert.Equal(new byte[] { 0x08, 0x02 }, bytes);
    }
}
