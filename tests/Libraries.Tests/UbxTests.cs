using System.Collections.Generic;
using UbxUnit;
using UbxUnit.Messages;
using Xunit;

namespace Libraries.Tests
{
    public class UbxTests
    {
        [Fact]
        public void MeasurementFrameIsBuiltAndParsedBack()
        {
            var sent = new EsfMeasData { TimeTag = 123456, Id = 7 };
            sent.Add(new MeasData(MeasDataType.SPEED_TICK, 1500));
            sent.Add(new MeasData(MeasDataType.GYRO_Z, -2, 1));
            var frame = UbxByteParser.GetMessage(sent);

            var received = new EsfMeasData();
            var raised = 0;
            received.DataReceived += (s, e) => raised++;
            var parser = new UbxByteParser();
            parser.RegisterData(received);
            parser.ParseBytes(new byte[] { 0x00, 0xB5, 0x13 }, 3);   // noise and a broken sync
            parser.ParseBytes(frame, frame.Length);

            Assert.Equal(1, raised);
            Assert.Equal(1, parser.NumberOfSyncErrors);
            Assert.Equal(0, parser.NumberOfChecksumErrors);
            Assert.Equal(123456u, received.TimeTag);
            Assert.Equal(7, received.Id);
            Assert.Equal(2, received.MeasData.Count);
            Assert.Equal(MeasDataType.GYRO_Z, received.MeasData[1].Type);
            Assert.Equal(-2, received.MeasData[1].Data);
            Assert.Equal(1, received.MeasData[1].DataId);
            Assert.Equal(1500, received.MeasData[0].Data);
        }

        // Frames as the receiver sends and expects them, checksums included.
        [Fact]
        public void FramesMatchTheReceiverWireFormat()
        {
            Assert.Equal(new byte[] { 0xB5, 0x62, 0x0A, 0x04, 0x00, 0x00, 0x0E, 0x34 }, UbxByteParser.GetPollRequestMessage((uint)ClassIds.MonVer));
            Assert.Equal(new byte[] { 0xB5, 0x62, 0x06, 0x8A, 0x0C, 0x00, 0x00, 0x01, 0x00, 0x00, 0x01, 0x00, 0x52, 0x40, 0x00, 0xC2, 0x01, 0x00, 0xF3, 0xA5 },
                UbxByteParser.SetCfgValSetMessage(0x40520001, 115200, 1));

            var ack = new AckAckData();
            var parser = new UbxByteParser();
            parser.RegisterData(ack);
            var ackFrame = new byte[] { 0xB5, 0x62, 0x05, 0x01, 0x02, 0x00, 0x06, 0x01, 0x0F, 0x38 };
            parser.ParseBytes(ackFrame, ackFrame.Length);
            Assert.Equal(6u, ack.ClsID);
            Assert.Equal(1u, ack.MsgID);
        }

        [Fact]
        public void FrameWithBadChecksumIsRefused()
        {
            var version = new MonVerData();
            var parser = new UbxByteParser();
            parser.RegisterData(version);
            var text = System.Text.Encoding.ASCII.GetBytes("ROM CORE 1.00\0MOD=ZED-F9R\0");
            var payload = new List<byte>(text);
            var frame = new byte[8 + payload.Count];
            frame[0] = 0xB5; frame[1] = 0x62; frame[2] = 0x0A; frame[3] = 0x04; frame[4] = (byte)payload.Count;
            payload.CopyTo(frame, 6);
            byte a = 0, b = 0;
            for (var i = 2; i < frame.Length - 2; i++) { a += frame[i]; b += a; }
            frame[frame.Length - 2] = a; frame[frame.Length - 1] = b;

            frame[10] ^= 0xFF;
            parser.ParseBytes(frame, frame.Length);
            Assert.Equal(1, parser.NumberOfChecksumErrors);
            Assert.Null(version.UbxModuleType);

            frame[10] ^= 0xFF;
            parser.ParseBytes(frame, frame.Length);
            Assert.Equal(MonVerData.UbxModuleTypeRTK, version.UbxModuleType);
        }
    }
}
