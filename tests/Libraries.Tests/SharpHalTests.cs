#pragma warning disable xUnit1031 // the fake pipe server is awaited with a timeout
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sharp.Hal;
using Lantedor.Sharp.Hal.Factory;
using Lantedor.Sharp.Hal.Gpio;
using Xunit;

namespace Libraries.Tests
{
    public class SharpHalTests
    {
        /// <summary>
        /// Stands in for the unit's HAL service: accepts one client on the SharpService pipe and
        /// answers each command line with answer(line).
        /// </summary>
        private static Task Serve(Func<string, string> answer, List<string> received)
        {
            var server = new NamedPipeServerStream("SharpService", PipeDirection.InOut, 1);
            return Task.Run(() =>
            {
                using (server)
                {
                    server.WaitForConnection();
                    var reader = new StreamReader(server);
                    var writer = new StreamWriter(server) { AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.Add(line);
                        writer.WriteLine(answer(line));
                    }
                }
            });
        }

        [Fact]
        public void ClientSendsCommandsAndReadsTypedReplies()
        {
            var received = new List<string>();
            var server = Serve(line => line == "IsMotoScanModeOn()" ? "True" : line.StartsWith("GetVoltage") ? "3.25" : "OK", received);
            using (var client = HalClientFactory.Create())
            {
                client.Connect(2000);
                Assert.True(client.IsMotoScanModeOn());
                client.PlateRead(CommandManager.CameraOrientationType.FrontCenter);
                Assert.Equal(3.25, client.GetVoltage(CommandManager.VoltagePoint._3_3V));
            }
            server.Wait(5000);
            Assert.Equal(new[] { "IsMotoScanModeOn()", "PlateRead(FrontCenter)", "GetVoltage(_3_3V)" }, received);
        }

        // The protocol writes numbers with a dot, whatever the host's culture.
        [Fact]
        public void NumbersKeepTheirDotUnderACommaCulture()
        {
            var received = new List<string>();
            var server = Serve(line => line.StartsWith("GetVoltage") ? "3.25" : "OK", received);
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var client = new Client())
                {
                    client.Connect(2000);
                    client.SetThresholdVoltage(1.5);
                    Assert.Equal(3.25, client.GetVoltage(CommandManager.VoltagePoint._3_3V));
                }
                using (var board = new CommandManager("COM1", 9600))
                {
                    Assert.True(board.ValidateAndConvertReply("3.25", typeof(double), out var reading));
                    Assert.Equal(3.25, reading);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            server.Wait(5000);
            Assert.Equal("SetThresholdVoltage(1.5)", received[0]);
        }

        [Fact]
        public void ErrorReplyRaisesBadReply()
        {
            var server = Serve(line => "Error:camera not connected", new List<string>());
            using (var client = new Client())
            {
                client.Connect(2000);
                var error = Assert.Throws<Client.BadReplyException>(() => client.GetCameraSerialNumber(2));
                Assert.Equal("camera not connected", error.Message);
            }
            server.Wait(5000);
        }

        // Modem settings and calibration bytes travel as text: the server keeps what it was sent
        // and gives it back, and the client must rebuild the same values.
        [Fact]
        public void StructuredValuesSurviveTheirTextForm()
        {
            var stored = new Dictionary<string, string>();
            var server = Serve(line =>
            {
                var name = line.Substring(0, line.IndexOf('('));
                var argument = line.Substring(name.Length + 1, line.Length - name.Length - 2);
                if (name.StartsWith("Set")) { stored[name.Substring(3)] = argument; return "True"; }
                return stored[name.Substring(3)];
            }, new List<string>());
            using (var client = new Client())
            {
                client.Connect(2000);
                var config = new CommandManager.ModemConfig { ModemPort = "/dev/ttyUSB2", ModemRetryTime = 30000, ModemAllowRoaming = true };
                Assert.True(client.SetModemConfig(config));
                var back = client.GetModemConfig();
                Assert.Equal("/dev/ttyUSB2", back.ModemPort);
                Assert.Equal(30000, back.ModemRetryTime);
                Assert.True(back.ModemAllowRoaming);
                Assert.Equal("*99***1#", back.ModemNumber);

                client.CalibrationData = new byte[] { 0x0A, 0xFF, 0x10 };
                var calibration = client.CalibrationData;
                Assert.Equal(50, calibration.Length);
                Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10, 0 }, new ArraySegment<byte>(calibration, 0, 4));
            }
            server.Wait(5000);
        }

        [Fact]
        public void BoardFramesAreCutBetweenStartAndEndCharacters()
        {
            var parser = new SerialMessageParser('>', '<');
            var messages = new List<string>();
            // Noise before the start, an empty frame, and a frame restarted by a second '>'.
            foreach (var b in System.Text.Encoding.ASCII.GetBytes("xx><>R_GET_VER>R_GET_VERSION,1.2<>EVENT_OVER_TEMP_ALARM<"))
            {
                parser.AddByte(b);
                if (parser.IsMessageReady) messages.Add(parser.Message);
            }
            Assert.Equal(new[] { "R_GET_VERSION,1.2", "EVENT_OVER_TEMP_ALARM" }, messages);
        }

        // A board in disconnected mode sends nothing and answers each typed query with the
        // type's default value.
        [Fact]
        public void DisconnectedBoardAnswersTypedQueriesWithDefaults()
        {
            using (var board = new CommandManager("COM1", 9600) { DisconnectedMode = true })
            {
                Assert.Equal(0.0, board.GetVoltage(CommandManager.VoltagePoint._3_3V));
                Assert.False(board.TestIoExpander(CommandManager.IoExpanderDevice._PS));
            }
        }

        [Fact]
        public void IlluminatorIsClassifiedByItsIdVoltage()
        {
            Assert.Equal(CommandManager.IllumIDType.Wavelength940nm, CommandManager.VID2IllumIDType(1.05));
            Assert.Equal(CommandManager.IllumIDType.Wavelength850nmHighPowerShortRange, CommandManager.VID2IllumIDType(1.35));
            Assert.Equal(CommandManager.IllumIDType.NoneInstalled, CommandManager.VID2IllumIDType(2.55));
        }
    }
}
