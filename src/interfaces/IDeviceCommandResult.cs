namespace GarriDor.interfaces
{
    using System;
    using System.Threading;

    /// <summary>
    /// Called with the result once a command finishes.
    /// </summary>
    public delegate void DeviceCommandCallback(IDeviceCommandResult deviceCommandResult);

    /// <summary>
    /// Tracks a single command; Dispose releases the wait handle.
    /// </summary>
    public interface IDeviceCommandResult
        : IDisposable
    {
        /// <summary>
        /// True if the command completed prior to return.
        ///   This property is set to TRUE as a last step in
        ///   processing a command.  It is important to call
        ///   Dispose() in synchronous operation once the data
        ///   using this class has been retrieved.
        /// </summary>
        bool CompletedSynchronously { get; }

        /// <summary>
        /// True if the command completed successfully.  This
        ///   value is only valid if 'IsComplete' is true.
        /// </summary>
        bool CompletedSuccessfully { get; }

        /// <summary>
        /// The 'Exception' associated with a failed command.
        /// </summary>
        Exception Exception { get; }

        /// <summary>
        /// True if the command has been completed.  This does
        ///   not imply success, only that processing of the command
        ///   has been completed.
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Returns the wait handle that signals the command has been completed
        /// </summary>
        WaitHandle CommandWaitHandle { get; }
    }
}
