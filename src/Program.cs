/*
 * Configures the GPS receiver at startup, either through the main form or, when any command-line
 * argument is given, silently from registry values. Main first builds the shared logger and
 * settings and may wait for the shell-ready event. It then opens the serial port and port handler,
 * creates the receiver and reads the receiver's current navigation and SBAS configuration.
 * Interactive runs hand the logger, receiver and settings to MainForm. Silent runs compare each
 * registry value with the receiver's value, push the navigation and SBAS commands and save the
 * configuration. The static fields carry these objects between the steps, so each must be assigned
 * before the step that reads it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using Microsoft.Win32;

using GarriDor.Exceptions;
using GarriDor.Enums;


namespace GarriDor
{    
    /// <summary>
    /// This .NET application's purpose is to configure the u-blox-NEO module.
    /// 
    /// This serves as the container for shared objects between a dialogs. The operations performed
    /// are: Initialize the com port and baud rate for the gps device. Retrieve the Nav engine and SBAS
    /// current settings. In silent mode, set the Nav engine and SBAS settings to the values stored in the registry
    /// and save the current configuration to the EEPROM on the gps device. 
    /// 
    /// The settings the user can alter at runtime are stored into the registry under the key [HKLM\Software\SytaDor\UbloxUtility]
    /// 
    /// </summary>
    internal static class Program
    {
        #region Public Props and functions
        /// <summary>
        /// Milliseconds slept between failed port-enable attempts; it is also the divisor for the
        /// warning threshold (30000 / 3000 = 10 attempts).
        /// </summary>
        public static int WaitTimeBetweenGPSDeviceChecks = 3000;
        /// <summary>
        /// Port name passed to DeviceSerialPort; the baud rate comes from the registry instead.
        /// </summary>
        public static string GPSComport = "COM7:";
        
        /// <summary>
        /// Shared objects assigned by Main and InitializeGPSDeviceConnection; they stay null if
        /// setup fails before reaching them, so Main checks GPSPortHandler for null before
        /// disabling it.
        /// </summary>
        public static interfaces.IGPSPortHandler GPSPortHandler;
        public static interfaces.IDeviceLogger Logger;
        public static interfaces.ISerialPort SerialPort;
        public static interfaces.IDeviceSettings MesaSettings;
        public static interfaces.IGPSDeviceReceiver GPSReceiver;

        /// <summary>
        /// Platform event API that WaitForShellReady uses to create or open the named event it
        /// waits on.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes,
            [In, MarshalAs(UnmanagedType.Bool)] bool bManualReset,
            [In, MarshalAs(UnmanagedType.Bool)] bool bIntialState,
            [In, MarshalAs(UnmanagedType.BStr)] string lpName );

        /// <summary>
        /// Returns 0 when the event is signaled, 258 on timeout and -1 (0xFFFFFFFF read as int) on
        /// failure; WaitForShellReady checks for these codes.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int WaitForSingleObject(IntPtr Handle, Int32 Wait);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        #endregion

        /// <summary>
        /// This method configures the gps device based on the registry settings with the follwoing operations.
        /// 1. If the args param has a value then wait for the "shell ready event"
        /// 2. Initalize the gps components.
        /// 3. Create the "main" form ( Ie: configures the device and displays gui )
        /// </summary>
        /// <param name="args">Use this param to specify if you want to wait for the application shell to be ready</param>
        [MTAThread]
        static void Main(string[] args)
        {

            #region Configure static objects
            // Created first because WaitForShellReady and InitializeGPSDeviceConnection both use
            // them.
            Logger = new BasicDebugDeviceLogger();
            MesaSettings = new MesaDeviceSettings(Logger);
            #endregion
            #region command line arg parsing

            var interactive = true;
            // Any argument, whatever its value, selects silent mode; with no arguments the form is
            // shown.
            if (args.Length > 0)
            {
                //commandlined triggered wait functionality
                interactive = false;
                WaitForShellReady();
            }

            #endregion
            #region Configure GPS Device connectivity / see functions to adjust to user registry settings

            // False when the registry can't be read or the port objects can't be built; no
            // receiver is created then, so neither mode configures anything.
            bool connectionInitialized =  InitializeGPSDeviceConnection();
            if (connectionInitialized == true)
            {
                // valid Ublox Receiver provided
                GPSReceiver = new UbloxGPSReceiver(Logger, GPSPortHandler);
                // Wired before the retrievals below, so bytes arriving on the port are validated
                // by the receiver from the first command on.
                GPSPortHandler.ValidateByteDelegate = GPSReceiver.ValidateByte;
                // Loads the receiver's current values, which SetGPSConfigurationFromRegistry later
                // compares against the registry.
                GetCurrentGPSConfiguration();
            }

            // An interactive run whose connection failed shows no form and goes straight to
            // cleanup.
            if (interactive == true && connectionInitialized != false)
            {
                Application.Run(new MainForm(Logger, GPSReceiver,MesaSettings));

            }
            else if (interactive == false)
            {
                //silent mode / dockmode / set by command line switch
                if (connectionInitialized == true)
                {
                    SetGPSConfigurationFromRegistry();
                }
            }

            #endregion

            #region Just in case the device process exits for some reason, cleanup the handle

            // Reached after both modes, so the port is released whenever it was enabled.
            if (GPSPortHandler != null && GPSPortHandler.IsEnabled)
            {
                GPSPortHandler.Disable();
            }

            #endregion
        }

        /// <summary>
        /// Each setting is written to the receiver only when its registry value differs from the
        /// value GetCurrentGPSConfiguration read. Everything is then pushed and saved in one pass
        /// at the end.
        /// </summary>
        private static void SetGPSConfigurationFromRegistry()
        {

            #region a) StaticHold data

            var staticHold =  MesaSettings.UbloxUtilityStaticHold ;

            var currentStaticHold = GPSReceiver.StaticHoldThreshold;

            // A tolerance of 0.01 matches the hundredths stored in the registry: 1.25 against 1.25
            // skips the assignment, while 1.25 against 1.30 assigns.
            if (Math.Abs(staticHold - currentStaticHold) > 0.01)
            {
    
                    GPSReceiver.StaticHoldThreshold = staticHold;
            }

            #endregion
            #region b) DynamicMode data

            // Registry integers are cast straight to the enums, so the stored numbers must match
            // the enum values.
            var registryValue = MesaSettings.UbloxUtilityDynamicMode;
            var currentDynamicModel = (int)GPSReceiver.DynamicModel;
            if (registryValue != currentDynamicModel)
            {
                    GPSReceiver.DynamicModel = (DynamicModelEnum)registryValue;
            }

            #endregion
            #region c) Sbas data

            registryValue = MesaSettings.UbloxUtilitySBASMode;
            var currentSbasMode = (int)GPSReceiver.SbasMode;
            if (registryValue != currentSbasMode)
            {
                    GPSReceiver.SbasMode = (SbasModeEnum)registryValue;
            }

            #endregion
            #region d) SbasScanMode data

            registryValue = MesaSettings.UbloxUtilitySbasScanMode;
            var currentScanMode = (int)GPSReceiver.SbasScanMode;
            if (registryValue != currentScanMode)
            {
                    GPSReceiver.SbasScanMode = (SbasScanModeEnum)registryValue;
            }

            #endregion
            #region e) MaxSbas data

            registryValue = MesaSettings.UbloxUtilitySbasMaxSbas;
            var currentMaxSbas = (int)GPSReceiver.MaxSbas;
            if (registryValue != currentMaxSbas)
            {
                    GPSReceiver.MaxSbas = (SbasTrackingChannelsEnum)registryValue;
            }

            #endregion
            #region f) SbasUsage (Ranging)
            registryValue = MesaSettings.UbloxUtilitySbasRanging;

            // Only 1 sets the bit; 0, -1 or any other value clears it. The XOR runs only when the
            // bit is already set, so it always clears the bit and never sets it.
            if (registryValue == 1)
            {
                GPSReceiver.SbasUsage |= SbasUsageEnum.RangingSource;
            }
            else
            {
                if ((GPSReceiver.SbasUsage & SbasUsageEnum.RangingSource) == SbasUsageEnum.RangingSource)
                {
                    GPSReceiver.SbasUsage = GPSReceiver.SbasUsage ^ SbasUsageEnum.RangingSource;
                }
            }
            #endregion
            #region g) SbasUsage (DifferentialCorrection)
            // Same set-or-clear rule as the ranging bit, applied to the differential-correction
            // bit.
            registryValue = MesaSettings.UbloxUtilitySbasCorrection;

            if (registryValue == 1)
            {
                GPSReceiver.SbasUsage |= SbasUsageEnum.DifferentialCorrection;
            }
            else
            {
                if ((GPSReceiver.SbasUsage & SbasUsageEnum.DifferentialCorrection) == SbasUsageEnum.DifferentialCorrection)
                {
                    GPSReceiver.SbasUsage = GPSReceiver.SbasUsage ^ SbasUsageEnum.DifferentialCorrection;
                }
            }
            #endregion
            #region h) SbasUsage 
            // Same set-or-clear rule, applied to the integrity-information bit.
            registryValue = MesaSettings.UbloxUtilitySbasIntegrityInfo ;

            if (registryValue == 1)
            {
                GPSReceiver.SbasUsage |= SbasUsageEnum.IntegrityInfo;
            }
            else
            {
                if ((GPSReceiver.SbasUsage & SbasUsageEnum.IntegrityInfo) == SbasUsageEnum.IntegrityInfo)
                {
                    GPSReceiver.SbasUsage = GPSReceiver.SbasUsage ^ SbasUsageEnum.IntegrityInfo;
                }
            }
            #endregion

            #region push / config data 

            // Navigation settings are pushed first, then SBAS, then SaveConfiguration stores both.
            // Each wait is capped at one second and its result is ignored, so a missing reply
            // doesn't stop the next step.
            var retrievalResult = GPSReceiver.PushCfgNav5Data();
            retrievalResult.CommandWaitHandle.WaitOne(1000, false);

            retrievalResult = GPSReceiver.PushCfgSbasData();
            retrievalResult.CommandWaitHandle.WaitOne(1000, false);

            
            retrievalResult = GPSReceiver.SaveConfiguration();
            retrievalResult.CommandWaitHandle.WaitOne(1000, false);
            

            #endregion

        }
        /// <summary>
        /// Retrieves navigation settings and then SBAS settings, waiting up to two seconds for each
        /// reply. A null result is reported in the log and a message box; timeouts are only logged.
        /// </summary>
        private static void GetCurrentGPSConfiguration()
        {
            #region retrieve / config data

            var retrievalResult = GPSReceiver.RetrieveCfgNav5Data();
            if (retrievalResult == null)
            {
                var message = Properties.Resources.ResourceManager.GetString("UbloxRetrieveNavEngineSettingsError", CultureInfo.CurrentUICulture);
                Logger.Error(message);
                MessageBox.Show(message, Properties.Resources.ResourceManager.GetString("ApplicationName", CultureInfo.CurrentUICulture));
            }
            else
            {
                if (!retrievalResult.CommandWaitHandle.WaitOne(2000, false))
                {
                    Logger.Error("Timeout waiting for retrieval of Nav engine settings.");

                }
            }

            retrievalResult = GPSReceiver.RetrieveCfgSbasData();
            if (retrievalResult == null)
            {
                var message = Properties.Resources.ResourceManager.GetString("UbloxRetrieveSbasSettingsError", CultureInfo.CurrentUICulture);
                Logger.Error(message);
                MessageBox.Show(message, Properties.Resources.ResourceManager.GetString("ApplicationName", CultureInfo.CurrentUICulture));
                // Returns here because a null result has no wait handle to wait on.
                return;
            }
            if (!retrievalResult.CommandWaitHandle.WaitOne(2000, false))
            {
                Logger.Error("Timeout waiting for retrieval of sbas settings.");
            }

            #endregion

        }

        #region Private Methods

        /// <summary>
        /// Reads the registry, builds the serial port and port handler, then enables the port,
        /// retrying until Enable succeeds. Returns false only for the two setup failures.
        /// </summary>
        private static bool InitializeGPSDeviceConnection()
        {
            #region Retrieve the configuration registry settings

            BaudRate gpsSerialBaudRate;
            try
            {
                // Reading these properties here surfaces registry errors before any port is
                // opened; only the baud rate is used, and the other values are just logged.
                gpsSerialBaudRate = MesaSettings.GPSSerialBaudRate;
                double staticHold = MesaSettings.UbloxUtilityStaticHold;
                int dynamicMode =  MesaSettings.UbloxUtilityDynamicMode;
                int sbas = MesaSettings.UbloxUtilitySBASMode ;
                Logger.Info(string.Format("RegistrySettings-StaticHold:{0},DYMode:{1},SBAS:{2}", staticHold, dynamicMode, sbas));
            }
            catch (RetrieveDeviceSettingsException error)
            {
                Logger.Fatal(error.Message);
                MessageBox.Show(error.Message, Properties.Resources.ResourceManager.GetString("ApplicationName", CultureInfo.CurrentUICulture));
                return false;
            }

            #endregion

            #region Create serial port interface, necessary i/o for rs232 communications

            try
            {
                SerialPort = new DeviceSerialPort(GPSComport, gpsSerialBaudRate);
                // DTR and RTS are turned on before the handler is given the port.
                SerialPort.DataTerminalReady = true;
                SerialPort.RequestToSendEnable = true;
                GPSPortHandler = new GPSPortHandler(SerialPort, Logger);
            }
            catch (Exception error)
            {
                Logger.Fatal(error.Message);
                MessageBox.Show(Properties.Resources.ResourceManager.GetString("InitializationError", CultureInfo.CurrentUICulture), Properties.Resources.ResourceManager.GetString("ApplicationName", CultureInfo.CurrentUICulture));
                return false;
            }
            #endregion
            #region Enable port

            var attempts = 0;
            var enabling = true;
            // Only GPSEnablePortException is retried; any other exception leaves Main.
            while (enabling == true)
            {
                try
                {
                    GPSPortHandler.Enable();
                    // Two-second pause after a successful enable, before the caller starts sending
                    // retrieval commands.
                    System.Threading.Thread.Sleep(2000);
                    enabling = false;
                }
                catch (GPSEnablePortException)
                {

                    // The message appears only once, when attempts equals 30000 /
                    // WaitTimeBetweenGPSDeviceChecks; with 3000 ms that is the eleventh failure,
                    // about 30 seconds in. Because of integer division, a wait above 30000 ms
                    // gives 0 and warns on the first failure.
                    if ((30000 / WaitTimeBetweenGPSDeviceChecks) == attempts)
                        MessageBox.Show(Properties.Resources.ResourceManager.GetString("PortAlreadyOpen", CultureInfo.CurrentUICulture), Properties.Resources.ResourceManager.GetString("PortAlreadyOpenCaption", CultureInfo.CurrentUICulture));

                    attempts++;
                    System.Threading.Thread.Sleep(WaitTimeBetweenGPSDeviceChecks);
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Blocks for up to 20 seconds on the manual-reset event named ShellReady. CreateEvent
        /// opens the event if it already exists; otherwise it creates it unsignaled. Every outcome
        /// is only logged, so startup continues after a timeout or failure.
        /// </summary>
        private static void WaitForShellReady()
        {
            var ev = CreateEvent(IntPtr.Zero, true, false, "ShellReady");
            Logger.Info("Waiting for Shell Ready.");
            int ret = WaitForSingleObject(ev, 20000);
            if (ret == 0)
            {
                Logger.Info("Shell is ready.");
            }
            else if (ret == 258) // WAIT_TIMEOUT = 258L
            {
                Logger.Info("Shell is not ready and timed out.");
            }
            else if (ret == -1) // WAIT_FAILED = 0xFFFFFFFF
            {
                Logger.Info("Shell Ready Event failed.");
            }
            // CreateEvent returns zero on failure, so only a real handle is closed.
            if (ev != IntPtr.Zero)
            {
                CloseHandle(ev);
            }
        }
        #endregion

    }
}
