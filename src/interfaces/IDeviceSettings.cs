/*
 * Read-only GPS serial baud rate plus read-write receiver parameters; static hold is a double, and
 * the dynamic model and SBAS options are plain ints rather than the Enums types.
 */
namespace GarriDor.interfaces
{
    using Enums;

    public interface IDeviceSettings
    {
        BaudRate  GPSSerialBaudRate  { get; }
        double    UbloxUtilityStaticHold { get; set; }
        int       UbloxUtilityDynamicMode { get; set; }
        int       UbloxUtilitySBASMode    { get; set; }
        int       UbloxUtilitySbasScanMode { get; set; }
        int       UbloxUtilitySbasMaxSbas { get; set; }
        int       UbloxUtilitySbasRanging { get; set; }
        int       UbloxUtilitySbasCorrection { get; set; }
        int       UbloxUtilitySbasIntegrityInfo { get; set; }

    }
}
