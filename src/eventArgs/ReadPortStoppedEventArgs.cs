using System;

namespace GarriDor.eventArgs
{
    /// <summary>
    /// ReadPortStoppedEventArgs - event args for the PortReadStopped event
    /// </summary>
    public class ReadPortStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// Method: ReadPortStoppedEventArgs
        /// Description: constructor for ReadPortStoppedEventArgs
        /// </summary>
        /// <param name="reason">ReadPortStopReason - the reason the port was stopped</param>
        /// <param name="ex">Exception - the exception if there was one</param>
        public ReadPortStoppedEventArgs(ReadPortStopReason reason, Exception ex)
        {
            // Reason says why reading stopped; the exception is set only when a failure caused the
            // stop and may be null otherwise.
            this.Reason = reason;
            this.InnerException = ex;
        }
        /// <summary>
        /// Both properties have public setters, so a handler can change them before later
        /// subscribers see the args.
        /// </summary>
        public ReadPortStopReason Reason { get; set; }
        public Exception InnerException { get; set; }
    }
}
