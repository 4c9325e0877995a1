/*
 * Reads and writes device settings stored as integers in the registry: a GPS baud-rate selector
 * under one key, and the utility settings under the utility key, each exposed as a property backed
 * by shared helpers. Getters go through GetUbloxUtilityValue, which returns -1 when the key is
 * absent and throws RetrieveDeviceSettingsException when a read fails. Setters go through
 * SetUbloxUtilityValue, which logs write errors and swallows them. Static hold is stored as an
 * integer count of hundredths and converted in both directions. The logger passed to the
 * constructor receives every error.
 */
using System;
using Microsoft.Win32;
using GarriDor.Exceptions;
using GarriDor.Enums;
using GarriDor.interfaces;

namespace GarriDor
{
    /// <summary>
    /// Retrieves and stores the device settings in the registry.
    /// </summary>
    public class MesaDeviceSettings : IDeviceSettings
    {

        public MesaDeviceSettings(IDeviceLogger logger)
        {
            _logger = logger;
        }



        /// <summary>
        /// Read-only, and each get reads the registry again; nothing is cached.
        /// </summary>
        public BaudRate GPSSerialBaudRate
        {
            get { return RetrieveGPSComSettings(); }
        }

        
        /// <summary>
        /// Stored as hundredths, so setting 1.25 writes 125 and reading 125 gives 1.25; reads -1.0
        /// when the utility key is absent.
        /// </summary>
        public double UbloxUtilityStaticHold
        {
            get { return RetrieveStaticHold(); }
            set { SetStaticHold(value ); }
        }
        
        /// <summary>
        /// Each get reads the registry again and returns -1 when the utility key is absent; the
        /// setter's bool result is discarded, so a failed write shows up only in the log.
        /// </summary>
        public int UbloxUtilitySBASMode
        {
            get { return GetUbloxUtilityValue("SbasMode"); }
            set { SetUbloxUtilityValue("SbasMode", value); }
        }
        
        public int UbloxUtilitySbasScanMode
        {
            get { return GetUbloxUtilityValue("SbasScanMode"); }
            set {  SetUbloxUtilityValue("SbasScanMode", value); }
        }
        
        public int UbloxUtilitySbasMaxSbas
        {
            get {return GetUbloxUtilityValue("MaxSbas"); }
            set { SetUbloxUtilityValue("MaxSbas", value); }
        }
        
        /// <summary>
        /// Program treats only the value 1 as turning this usage on; any other stored value turns
        /// it off.
        /// </summary>
        public int UbloxUtilitySbasRanging
        {
            get  { return GetUbloxUtilityValue("SbasRanging"); }
            set  {  SetUbloxUtilityValue("SbasRanging", value);}
        }
        
        public int UbloxUtilitySbasCorrection
        {
            get { return GetUbloxUtilityValue("SbasCorrection"); }
            set {  SetUbloxUtilityValue("SbasCorrection", value); }
        }
        
        public int UbloxUtilitySbasIntegrityInfo
        {
            get { return GetUbloxUtilityValue("SbasIntegrityInfo"); }
            set {  SetUbloxUtilityValue("SbasIntegrityInfo", value); }
        }
        
        public int UbloxUtilityDynamicMode
        {
            get  { return GetUbloxUtilityValue("DynamicMode"); }
            set {  SetUbloxUtilityValue("DynamicMode", value); }
        }

        private void SetStaticHold(double value)
        {
            // Scales to hundredths and rounds to the nearest integer: 1.25 becomes 125 and 0.004
            // becomes 0.
            var staticHoldInt = (int)Math.Round(value * 100);

            SetUbloxUtilityValue("StaticHold", staticHoldInt);
        }
        /// <summary>
        /// Registry.SetValue creates the key if it doesn't exist; any exception is logged and
        /// reported as false rather than thrown.
        /// </summary>
        private bool SetUbloxUtilityValue(string key, int value)
        {
            try
            {
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\SytaDor\UbloxUtility", key, value);
            }
            catch (Exception)
            {
                _logger.Error(string.Format("Error setting reg key:'{0}' value:'{1}'",key, value));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts at -1, which callers take to mean the key wasn't found.
        /// </summary>
        private int  GetUbloxUtilityValue(string key)
        {
            int value = -1;
            RegistryKey utilityKey = null;
            try
            {
                // OpenSubKey returns null for a missing key, so an absent key skips the read and
                // returns -1 without an error.
                utilityKey = Registry.LocalMachine.OpenSubKey(@"Software\SytaDor\UbloxUtility");
            }
            catch (Exception error)
            {
                var message = Properties.Resources.ResourceManager.GetString("ErrorRetrieveJuniperRegistryKey");
                _logger.Fatal(message, error);
                throw new RetrieveDeviceSettingsException(message);
            }

            if (utilityKey != null)
            {
                try
                {
                    // GetValue returns null for a missing value, and unboxing null or a
                    // non-integer value to int throws; either case becomes
                    // RetrieveDeviceSettingsException, so a missing value behaves differently from
                    // a missing key.
                    value = (int)utilityKey.GetValue(key);
                }
                catch (Exception error)
                {
                    var message = Properties.Resources.ResourceManager.GetString("ErrorRetrieveJuniperRegistryKey");
                    _logger.Fatal(message, error);
                    throw new RetrieveDeviceSettingsException(message);
                }   
                finally
                {
                    // The finally block closes the key whether the read succeeded or threw.
                    utilityKey.Close();
                }
            }
            return value;
        }

        private double RetrieveStaticHold()
        {
            var staticHoldIntValue =  GetUbloxUtilityValue("StaticHold");

            var staticHoldDoubleValue = -1.0;
            // -1 passes through as -1.0; any other value is converted back from hundredths, for
            // example 250 gives 2.5.
            if (staticHoldIntValue != -1)
            {
                staticHoldDoubleValue = staticHoldIntValue * .01;
            }
      
            return staticHoldDoubleValue;
        }


        /// <summary>
        /// Returns 9600 when the key is missing; otherwise maps the stored selector to a baud rate.
        /// </summary>
        private BaudRate RetrieveGPSComSettings()
        {
            BaudRate gpsDeviceBaudRate = BaudRate.Baud9600;
            RegistryKey key = null;
            try
            {
                // Opened directly under the root of HKEY_LOCAL_MACHINE rather than under Software.
                key = Registry.LocalMachine.OpenSubKey("Juniper");
            }
            catch (Exception error)
            {
                var message = Properties.Resources.ResourceManager.GetString("ErrorRetrieveJuniperRegistryKey");
                _logger.Fatal(message, error);
                throw new RetrieveDeviceSettingsException(message);
            }
            if (key != null)
            {
                int configGps = -1;
                try
                {
                    // A missing ConfigGPS value throws here as well, through the same unboxing
                    // failure as in GetUbloxUtilityValue.
                    configGps = (int)key.GetValue("ConfigGPS");
                }
                catch (Exception error)
                {
                    var message = Properties.Resources.ResourceManager.GetString("ErrorRetrieveJuniperRegistryKey");
                    _logger.Fatal(message, error);
                    throw new RetrieveDeviceSettingsException(message);
                }
                finally
                {
                    key.Close();
                }
                // A stored -1 leaves the 9600 default in place.
                if (configGps != -1)
                {
                    // 1 selects 9600, while 2 and every other value select 38400; for example, 3
                    // gives 38400.
                    switch (configGps)
                    {
                        case 1:
                            gpsDeviceBaudRate = BaudRate.Baud9600;
                            break;
                        case 2:
                            gpsDeviceBaudRate = BaudRate.Baud38400;
                            break;
                        default:
                            gpsDeviceBaudRate = BaudRate.Baud38400;
                            break;
                    }
                }
            }

            return gpsDeviceBaudRate;

        }

        private readonly IDeviceLogger _logger;
    }
}
