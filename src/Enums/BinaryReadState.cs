/*
 * States of the byte-by-byte frame reader; GPSPortHandler starts each read thread at
 * WaitingForData.
 */
namespace GarriDor.Enums
{
    public enum BinaryReadState
    {
        WaitingForData        = 0,
        StartSyncByte1,
        StartSyncByte2,
        ValidSyncFrameReceived,
        ReceivingAsciiData,
        ReceivingBinaryData
    }
}
