/*
 * Exception caught around GPSPortHandler.Enable in Program to trigger another attempt; it only
 * adds the standard constructors.
 */
using System;

namespace GarriDor.Exceptions
{
    [Serializable]
    public class GPSEnablePortException : Exception
    {
        public GPSEnablePortException() { }

        public GPSEnablePortException(string message) : base(message) { }

        public GPSEnablePortException(string message, Exception innerException) : base(message, innerException) { }
    }
}
