/*
 * Contract for a serial port owner that opens and closes the port, writes text or binary commands,
 * and runs a reader that feeds each byte to a pluggable ValidateByte callback.
 */
namespace GarriDor.interfaces
{
    using System;
    using Exceptions;
    using Commands;
    using Enums;
    using eventArgs;

    /// <summary>
    /// Per-byte parser signature; the caller keeps the state variables and passes them by ref on
    /// every byte, so parsing carries across calls, together with the event to raise for completed
    /// frames.
    /// </summary>
    public delegate void ValidateByte(byte data,                   ref BinaryReadState readState,
                                      ref byte[] byteBuffer,         int byteBufferSize,        ref int byteBufferLength,
                                      ref int headerLength,          ref int    dataLength,     ref System.Text.StringBuilder stringBuilder,
                                      EventHandler<ParseReceivedDataEventArgs> eventHandler);

    public interface IGPSPortHandler
    {
        event EventHandler<ParseReceivedDataEventArgs>   ParseReceivedData;
        event EventHandler<ReadPortStoppedEventArgs>     ReadPortStopped;

        void   Enable();
        void   Disable();
        void   WriteCommand(string command);
        void   WriteCommand(byte[] command, int length);
        ValidateByte  ValidateByteDelegate { get; set; }
        bool   IsEnabled { get; }
        bool   EmulationEnabled { get; set; }
        bool   IsListeningForData { get; }

    }
}
