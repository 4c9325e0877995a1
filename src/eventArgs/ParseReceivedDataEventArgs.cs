using System;

namespace GarriDor.eventArgs
{
    /// <summary>
    /// ParseReceivedDataEventArgs - let the receipient know that this is ready for parsing
    /// </summary>
    public class ParseReceivedDataEventArgs : EventArgs
    {
        /// <summary>
        /// Only one of StringData or ByteData is meaningful; IsStringData says which one the
        /// receiver should read.
        /// </summary>
        public string StringData;
        public byte[] ByteData;
        public bool IsStringData;

        /// <summary>
        /// Method: ParseReceivedDataEventArgs
        /// Description: Constructor for ParseReceivedDataEventArgs
        /// </summary>
        /// <param name="stringData">string - the string of data</param>
        /// <param name="byteData">byte - the byte array data</param>
        /// <param name="isStringData">bool - indicates if the data is string or byte</param>
        public ParseReceivedDataEventArgs(string stringData, byte[] byteData, bool isStringData)
        {
            this.StringData = stringData;
            this.ByteData = byteData;
            this.IsStringData = isStringData;
        }
    }
}
