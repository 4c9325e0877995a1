using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarriDor.Tests
{
    /// <summary>
    /// Joins Program's objects as Main does, over a FakeReceiverPort, and clears the registry keys
    /// the tests write (Mono's store, MONO_REGISTRY_PATH).
    /// </summary>
    public abstract class ProgramFixture : IDisposable
    {
        internal readonly FakeReceiverPort Port = new FakeReceiverPort();

        protected ProgramFixture()
        {
            ClearRegistry();
            // Automotive, fix mode 3, static hold 1.2; SBAS on, all three usages, 2 channels, EGNOS.
            Port.Nav5[2] = 4;
            Port.Nav5[3] = 3;
            Port.Nav5[22] = 120;
            Port.Sbas = new byte[] { 1, 7, 2, 0, 81, 0, 0, 0 };

            Program.Logger = new BasicDebugDeviceLogger();
            Program.MesaSettings = new MesaDeviceSettings(Program.Logger);
            Program.SerialPort = Port;
            Program.GPSPortHandler = new GPSPortHandler(Port, Program.Logger);
            Program.GPSPortHandler.Enable();
            Program.GPSReceiver = new UbloxGPSReceiver(Program.Logger, Program.GPSPortHandler);
            Program.GPSPortHandler.ValidateByteDelegate = Program.GPSReceiver.ValidateByte;
        }

        internal static void RunProgramStep(string name)
        {
            typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        internal static void ClearRegistry()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\SytaDor", false);
            Registry.LocalMachine.DeleteSubKeyTree("Juniper", false);
        }

        public void Dispose()
        {
            Program.GPSPortHandler.Disable();
            ClearRegistry();
        }
    }
}
