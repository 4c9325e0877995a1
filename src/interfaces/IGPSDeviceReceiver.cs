namespace GarriDor.interfaces
{
    using System.Text;
    using Enums;
    using eventArgs;

    /// <summary>
    /// Receiver configuration properties plus the commands that read them from or push them to the
    /// device.
    /// </summary>
    public interface IGPSDeviceReceiver
    {
        DynamicModelEnum        DynamicModel { get; set; }
        double                  StaticHoldThreshold { get; set; }
        SbasModeEnum            SbasMode { get; set; }
        SbasUsageEnum           SbasUsage { get; set; }
        SbasTrackingChannelsEnum MaxSbas { get; set; }
        SbasScanModeEnum        SbasScanMode { get; set; }

        /// <summary>
        /// Sent a the start of configurating receiver parameters.  This
        ///   command tells the receiver to send configuration message
        ///   CFGNAV5 which contains receiver navigation configuration
        ///   parameters.  Once send the receiver may not respond immediately
        ///   but may first send an ACK command followed by the required config
        ///   message.  This method will return an interface that is used to 
        ///   validate proper completion of the command.
        /// </summary>
        /// <returns>DeviceCommandResult</returns>
        IDeviceCommandResult RetrieveCfgNav5Data();
        /// <summary>
        /// Sends the current navigation properties to the receiver.
        /// </summary>
        IDeviceCommandResult PushCfgNav5Data();
        IDeviceCommandResult StopNmea();
        IDeviceCommandResult RetrieveCfgSbasData();
        IDeviceCommandResult PushCfgSbasData();
        /// <summary>
        /// Stores the applied settings on the receiver so they survive a restart.
        /// </summary>
        IDeviceCommandResult SaveConfiguration();

        /// <summary>
        /// This method needs to be called from the GPSPortHandler when
        ///   it detects a data byte on the port and the 'read' has not been
        ///   stopped.  It is the responsibility of the port handler to update
        ///   (and store) the current readState of the device.  This method will
        ///   then determine what action to take based on this state.
        /// </summary>
        /// <param name="data">
        ///   The last read port byte.
        /// </param>
        /// <param name="readState">
        ///   Passed by reference so that it can be updated directly based on device
        ///   state logic interpretation.  Note this value must be persisted in the
        ///   port handler.
        /// </param>
        /// <param name="byteBuffer">
        ///   A byte array buffer of 'byteBufferSize' used to record data.
        /// </param>
        /// <param name="byteBufferSize">
        ///   The byte buffer size.
        /// </param>
        /// <param name="byteBufferLength">
        ///   current length of data in the byte buffer
        /// </param>
        /// <param name="headerLength">
        ///   calculated size of the header based on device read state
        /// </param>
        /// <param name="dataLength">
        ///   Size of the data frame based on validation of the header
        /// </param>
        /// <param name="stringBuilder">
        ///   A string buffer used to record data.
        /// </param>
        /// <param name="parseDataEventHandler">
        ///   This is a handle to the event to trigger when a data
        ///   frame has been received and validated.
        /// </param>
        void ValidateByte(byte data, ref BinaryReadState readState, 
                          ref byte[] byteBuffer, int byteBufferSize, ref int byteBufferLength,
                          ref int headerLength, ref int dataLength,
                          ref StringBuilder stringBuilder,
                          System.EventHandler<ParseReceivedDataEventArgs> parseDataEventHandler);
    }
}
