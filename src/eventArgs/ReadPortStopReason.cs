/*
 * Why a port read thread ended; zero, the default, means a requested stop.
 */
namespace GarriDor.eventArgs
{
    public enum ReadPortStopReason
    {
        RequestStopEventTriggered  = 0,
        SerialPortReadFailed,
    }
}
