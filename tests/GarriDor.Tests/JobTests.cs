/*
 * Exercises each user-facing job end to end against the fixture's fake receiver: reading the
 * configuration, retrieving again, storing from the form, greying out SBAS choices, pushing
 * registry values and stopping NMEA. Form tests run the configuration read first so MainForm
 * starts from the receiver's values, then reach its private controls and handlers by reflection.
 * Assertions check both the frames the fake port recorded and the registry values written.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using GarriDor.Commands;
using GarriDor.Enums;
using GarriDor.Exceptions;
using Microsoft.Win32;
using Xunit;

namespace GarriDor.Tests
{
    /// <summary>
    /// One test for each job in JOBS.md, through Program's steps and MainForm.
    /// </summary>
    public class JobTests : ProgramFixture
    {
        private const string UtilityKey = @"HKEY_LOCAL_MACHINE\Software\SytaDor\UbloxUtility";

        private static object Registered(string name)
        {
            // Returns null when the value or the key is absent.
            return Registry.GetValue(UtilityKey, name, null);
        }

        private MainForm ShowForm()
        {
            RunProgramStep("GetCurrentGPSConfiguration");
            var form = new MainForm(Program.Logger, Program.GPSReceiver, Program.MesaSettings);
            form.Show();
            return form;
        }

        private static T Control<T>(MainForm form, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null and
            // GetValue throw.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Call(MainForm form, string name)
        {
            try
            {
                typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            }
            catch (TargetInvocationException error)
            {
                // Unwraps the reflection wrapper so Assert.Throws sees the handler's own exception
                // type.
                throw error.InnerException;
            }
        }

        [Fact]
        public void Job1_ConnectReadsTheReceiversValues()
        {
            RunProgramStep("GetCurrentGPSConfiguration");

            var receiver = Program.GPSReceiver;
            Assert.Equal(DynamicModelEnum.Automotive, receiver.DynamicModel);
            Assert.Equal(1.2, receiver.StaticHoldThreshold, 6);
            Assert.Equal(SbasModeEnum.Enabled, receiver.SbasMode);
            Assert.Equal((SbasUsageEnum)7, receiver.SbasUsage);
            Assert.Equal(SbasTrackingChannelsEnum.Two, receiver.MaxSbas);
            Assert.Equal(SbasScanModeEnum.EGNOS, receiver.SbasScanMode);
            // The first NAV5 frame is the zero-length poll: header, two zero length bytes and the
            // checksum.
            Assert.Equal(new byte[] { 0xB5, 0x62, 0x06, 0x24, 0, 0, 0x2A, 0x84 }, Port.Written(0x24)[0]);
            Assert.Single(Port.Written(0x16));
        }

        [Fact]
        public void Job2_RetrieveReadsTheReceiverAgain()
        {
            using (var form = ShowForm())
            {
                // Changing the fake's held payloads after the first read lets the second read show
                // new values: byte 2 set to 5 reads as Sea, SBAS byte 0 set to 0 as Disabled.
                Port.Nav5[2] = 5;
                Port.Sbas[0] = 0;

                var receiver = Program.GPSReceiver;
                // WaitOne blocks up to 2 s for the fake's delayed reply.
                receiver.RetrieveCfgNav5Data().CommandWaitHandle.WaitOne(2000, false);
                receiver.RetrieveCfgSbasData().CommandWaitHandle.WaitOne(2000, false);

                Assert.Equal(DynamicModelEnum.Sea, receiver.DynamicModel);
                Assert.Equal(SbasModeEnum.Disabled, receiver.SbasMode);
                Assert.Equal(2, Port.Written(0x24).Count);
            }
        }

        [Fact]
        public void Job3_StoreSendsTheFormsChoicesAndKeepsThem()
        {
            using (var form = ShowForm())
            {
                Assert.Equal("Automotive", Control<ComboBox>(form, "DynamicModelCmbo").Text);
                Control<ComboBox>(form, "DynamicModelCmbo").SelectedIndex = 2;
                Control<TextBox>(form, "StaticHoldThresholdCtrl").Text = "2.3";
                Control<CheckBox>(form, "SbasIntegrityCheckbox").Checked = false;
                Control<NumericUpDown>(form, "SbasSearchChannelsSelector").Value = 3;

                Call(form, "PushNav5Data");
                Call(form, "PushSbasData");
                Program.GPSReceiver.SaveConfiguration();

                // Frame byte 8 is payload byte 2 and frame byte 28 is payload byte 22; the form's
                // index 2 is sent as 3, and text 2.3 as 230.
                byte[] nav5 = Port.Written(0x24)[1];
                Assert.Equal(3, nav5[8]);
                Assert.Equal(230, nav5[28]);
                // The set replaced the fake's SBAS payload: the usage byte drops from 7 to 3 with
                // integrity unchecked, and the channel count becomes 3.
                Assert.Equal(new byte[] { 1, 3, 3, 0, 81, 0, 0, 0 }, Port.Sbas);
                Assert.Single(Port.Written(0x09));
                // Storing also writes the chosen values to the registry, static hold in its scaled
                // form.
                Assert.Equal(230, Registered("StaticHold"));
                Assert.Equal(3, Registered("DynamicMode"));
                Assert.Equal(0, Registered("SbasIntegrityInfo"));
                Assert.Equal(3, Registered("MaxSbas"));
                Assert.Equal(2, Registered("SbasScanMode"));
            }
        }

        [Fact]
        public void Job3_BadStaticHoldStopsTheStore()
        {
            using (var form = ShowForm())
            {
                int written = Port.WrittenCount;
                var staticHold = Control<TextBox>(form, "StaticHoldThresholdCtrl");

                staticHold.Text = "2.6";
                // 2.6 is rejected, with the 2.5 maximum in the message.
                var tooHigh = Assert.Throws<StaticThresholdToHighException>(() => Call(form, "PushNav5Data"));
                Assert.Equal("Static Hold max is 2.5.", tooHigh.Message);

                staticHold.Text = "x";
                Assert.Throws<FormatException>(() => Call(form, "PushNav5Data"));

                // Neither failure wrote a frame or a registry value, so validation comes before
                // both.
                Assert.Equal(written, Port.WrittenCount);
                Assert.Null(Registered("DynamicMode"));
            }
        }

        [Fact]
        public void Job4_SbasCheckboxGreysOutTheSbasChoices()
        {
            using (var form = ShowForm())
            {
                var enabled = Control<CheckBox>(form, "SbasEnabledCheckbox");
                string[] dependents = { "SbasRangingCheckbox", "SbasUseCorrectionCheckbox", "SbasIntegrityCheckbox", "SbasSearchChannelsSelector", "SbasSearchModeCombobox" };

                enabled.CheckState = CheckState.Unchecked;
                foreach (string name in dependents)
                {
                    // The name is passed as the assertion message to show which control failed.
                    Assert.False(Control<Control>(form, name).Enabled, name);
                }

                enabled.CheckState = CheckState.Checked;
                foreach (string name in dependents)
                {
                    Assert.True(Control<Control>(form, name).Enabled, name);
                }
            }
        }

        [Fact]
        public void Job5_SilentModePushesTheRegistrysValues()
        {
            Registry.SetValue(UtilityKey, "StaticHold", 50);
            Registry.SetValue(UtilityKey, "DynamicMode", 2);
            Registry.SetValue(UtilityKey, "SbasMode", 0);
            Registry.SetValue(UtilityKey, "SbasScanMode", 0);
            Registry.SetValue(UtilityKey, "MaxSbas", 3);
            Registry.SetValue(UtilityKey, "SbasRanging", 0);
            Registry.SetValue(UtilityKey, "SbasCorrection", 1);
            Registry.SetValue(UtilityKey, "SbasIntegrityInfo", 1);

            RunProgramStep("GetCurrentGPSConfiguration");
            RunProgramStep("SetGPSConfigurationFromRegistry");

            // The fake now holds the registry's values: DynamicMode 2 and StaticHold 50 land
            // unscaled in payload bytes 2 and 22, and usage flags 0, 1, 1 give SBAS usage byte 6.
            Assert.Equal(2, Port.Nav5[2]);
            Assert.Equal(50, Port.Nav5[22]);
            Assert.Equal(new byte[] { 0, 6, 3, 0, 0, 0, 0, 0 }, Port.Sbas);
            // One frame with id 0x09 follows, as in the store job.
            Assert.Single(Port.Written(0x09));
        }

        [Fact]
        public void Job6_StopNmeaSendsAValidCfgRstFrame()
        {
            Program.GPSReceiver.StopNmea();

            byte[] frame = Port.Written(0x04)[0];
            // The two little-endian length bytes must equal the frame size less the 6-byte header
            // and the 2-byte checksum.
            int payloadLength = frame[4] | (frame[5] << 8);
            Assert.Equal(frame.Length - 8, payloadLength);
            byte ckA;
            byte ckB;
            // The checksum is recomputed over class, id, length and payload and compared with the
            // frame's last two bytes.
            new CfgResetCmd().CalculateCheckSum(frame, 2, payloadLength + 4, out ckA, out ckB);
            Assert.Equal(new[] { ckA, ckB }, new[] { frame[frame.Length - 2], frame[frame.Length - 1] });
        }
    }
}
