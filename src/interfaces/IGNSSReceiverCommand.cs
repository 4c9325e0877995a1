namespace GarriDor.interfaces
{
    using System;

    public enum ReceiverCommandType
    {
        Setting          = 0,
        Log,
    }

    /// <summary>
    /// One receiver command with its text form, binary retrieve form and store form.
    /// </summary>
    public interface IGNSSReceiverCommand
    {
        event EventHandler<EventArgs>   CommandDataUpdated;
        
        int             CommandID { get; }
        string          CommandIDAsString { get; }
        string          CommandString { get; }
        /// <summary>
        /// Only the first RetrieveCommandLength bytes are sent.
        /// </summary>
        byte[]          RetrieveCommand { get; }
        int             RetrieveCommandLength { get; }
        /// <summary>
        /// May be null when a command has nothing to store; StoreCommandLength is then 0.
        /// </summary>
        byte[]          StoreCommand { get; }
        int             StoreCommandLength { get; }
        string          StopCommandString { get; }
        ReceiverCommandType   CommandType { get; }

        /// ---------------------------------
        /// Abstract Methods
        /// ---------------------------------
        /// This interface allows each command object
        /// to be more independent and lets the individual
        /// command behaviors be known at the device level.

        bool  Parse(string data);
        bool  Parse(byte[] data);
    }
}
