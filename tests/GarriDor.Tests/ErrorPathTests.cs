/*
 * Checks the receiver, port handler, logger and settings at their edges: raw values pushed back
 * unchanged, a stopped or unopenable port, the byte-by-byte frame reader fed awkward input,
 * unsolicited replies, and registry values missing or malformed. Several tests sleep so the
 * reading thread can catch up with the fake port's delayed answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarriDor.Enums;
using GarriDor.eventArgs;
using GarriDor.Exceptions;
using Microsoft.Win32;
using Xunit;

namespace GarriDor.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class ErrorPathTests : ProgramFixture
    {
        [Fact]
        public void Nav5ScaledValuesGoBackUnchanged()
        {
            // Payload bytes 4 and 22 of the held CFG-NAV5 data; once read and pushed back they
            // land at frame bytes 10 and 28, after the 6-byte header.
            Port.Nav5[4] = 29;
            Port.Nav5[22] = 29;
            RunProgramStep("GetCurrentGPSConfiguration");
            var receiver = Program.GPSReceiver;

            receiver.PushCfgNav5Data();
            // Index 0 is the poll sent while reading the configuration, so index 1 is the first
            // push.
            byte[] pushed = Port.Written(0x24)[1];
            Assert.Equal(new byte[] { 29, 0, 0, 0 }, new[] { pushed[10], pushed[11], pushed[12], pushed[13] });
            Assert.Equal(29, pushed[28]);

            // A value set through the property is scaled by 100 on the way out: 2.3 becomes 230 in
            // the second push.
            receiver.StaticHoldThreshold = 2.3;
            receiver.PushCfgNav5Data();
            Assert.Equal(230, Port.Written(0x24)[2][28]);
        }

        [Fact]
        public void PortThatIsClosedOrWillNotOpenIsReported()
        {
            var stopped = new List<ReadPortStoppedEventArgs>();
            Program.GPSPortHandler.ReadPortStopped += (sender, e) => stopped.Add(e);
            Program.GPSPortHandler.Disable();
            System.Threading.Thread.Sleep(200);
            Assert.Equal(ReadPortStopReason.RequestStopEventTriggered, Assert.Single(stopped).Reason);
            Assert.Null(stopped[0].InnerException);
            // After Disable, a write fails with GPSWritePortException and a retrieve returns null
            // instead of a command.
            Assert.Throws<GPSWritePortException>(() => Program.GPSPortHandler.WriteCommand(new byte[] { 1 }, 1));
            Assert.Null(Program.GPSReceiver.RetrieveCfgNav5Data());

            // A port whose Open throws shows Enable wrapping the cause in GPSEnablePortException
            // and leaving the handler not listening.
            var busy = new FakeReceiverPort { OpenFailure = new UnauthorizedAccessException("busy") };
            var handler = new GPSPortHandler(busy, Program.Logger);
            var error = Assert.Throws<GPSEnablePortException>(() => handler.Enable());
            Assert.IsType<UnauthorizedAccessException>(error.InnerException);
            Assert.False(handler.IsListeningForData);
        }

        private static List<byte[]> FeedFrameReader(params byte[][] chunks)
        {
            var frames = new List<byte[]>();
            // A receiver with no port handler: ValidateByte is driven directly, its parse state
            // held in these locals and passed by ref, and each finished frame reaches the handler
            // as e.ByteData.
            var receiver = new UbloxGPSReceiver(new BasicDebugDeviceLogger(), null);
            var state = BinaryReadState.WaitingForData;
            var buffer = new byte[5120];
            int length = 0, header = 0, data = 0;
            var text = new StringBuilder();
            EventHandler<ParseReceivedDataEventArgs> handler = (sender, e) => frames.Add(e.ByteData);
            foreach (byte[] chunk in chunks)
            {
                foreach (byte b in chunk)
                {
                    receiver.ValidateByte(b, ref state, ref buffer, buffer.Length, ref length, ref header, ref data, ref text, handler);
                }
            }
            return frames;
        }

        [Fact]
        public void FrameReaderKeepsSyncBytesInPayloadAndRestartsAfterBrokenHeader()
        {
            byte[] frame = FakeReceiverPort.Frame(0x06, 0x16, new byte[] { 1, 0xB5, 0x62, 0, 0xB5, 0, 0x62, 0 });

            var frames = FeedFrameReader(frame);
            Assert.Single(frames);
            // Sync bytes inside the payload must not restart the reader; the 8 payload bytes sit
            // after the 6-byte header.
            Assert.Equal(new byte[] { 1, 0xB5, 0x62, 0, 0xB5, 0, 0x62, 0 }, new ArraySegment<byte>(frames[0], 6, 8));

            // Stray sync bytes and a cut-short header, split across chunks, precede the real
            // frame; exactly one frame with id 0x16 must still come out.
            frames = FeedFrameReader(new byte[] { 0xB5, 0x62, 0x62 }, new byte[] { 0xB5, 0xB5 }, frame);
            Assert.Single(frames);
            Assert.Equal(0x16, frames[0][3]);
        }

        [Fact]
        public void LoggerTakesANullParameter()
        {
            // The cast makes null a single format argument; a bare null would be taken as the
            // params array itself.
            Program.Logger.InfoFormatted("{0}", (object)null);
        }

        [Fact]
        public void ReplyForACommandNeverSentIsIgnored()
        {
            // Neither frame answers a request, so the receiver must keep the values it held before
            // any read and keep reading.
            Port.Send(FakeReceiverPort.Frame(0x06, 0x16, new byte[] { 0, 4, 3, 0, 0, 0, 0, 0 }));
            Port.Send(FakeReceiverPort.Frame(0x06, 0x24, Port.Nav5));
            System.Threading.Thread.Sleep(300);

            var receiver = Program.GPSReceiver;
            Assert.Equal(SbasModeEnum.Enabled, receiver.SbasMode);
            Assert.Equal(DynamicModelEnum.Portable, receiver.DynamicModel);
            Assert.True(Program.GPSPortHandler.IsListeningForData);
        }

        [Fact]
        public void RegistryMissingKeyUnreadableValueAndBaudRate()
        {
            var settings = Program.MesaSettings;
            Assert.Equal(-1, settings.UbloxUtilityDynamicMode);
            Assert.Equal(-1.0, settings.UbloxUtilityStaticHold);
            Assert.Equal(BaudRate.Baud9600, settings.GPSSerialBaudRate);

            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\SytaDor\UbloxUtility", "DynamicMode", "x");
            Assert.Throws<RetrieveDeviceSettingsException>(() => settings.UbloxUtilityDynamicMode);

            // The key exists but lacks the baud rate value, which fails with the resource's
            // message; once set to 2 it reads as 38400.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Juniper", "Other", 1);
            var error = Assert.Throws<RetrieveDeviceSettingsException>(() => settings.GPSSerialBaudRate);
            Assert.Equal(Properties.Resources.ErrorRetrieveJuniperRegistryKey, error.Message);

            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Juniper", "ConfigGPS", 2);
            Assert.Equal(BaudRate.Baud38400, settings.GPSSerialBaudRate);
        }
    }
}
