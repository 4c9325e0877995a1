using System;

using GarriDor.eventArgs;
using GarriDor.interfaces;

namespace GarriDor.Commands
{
    public abstract class UbloxCommand : IGNSSReceiverCommand
    {
        /// <summary>
        /// CommandDataUpdated - event handler
        /// </summary>
        public event EventHandler<EventArgs> CommandDataUpdated;

        /// <summary>
        /// Method: RaiseCommandDataUpdatedEvent
        /// Description: raises the CommandDataUpdated event
        /// </summary>
        protected void RaiseCommandDataUpdatedEvent()
        {
            if (this.CommandDataUpdated != null)
                CommandDataUpdated(this, EventArgs.Empty);
        }
        public abstract byte CommandClass { get; }

        public abstract byte CommandMsgId { get; }

        public abstract int CommandID { get; }

        public abstract string CommandIDAsString { get; }

        public abstract string CommandString { get; }

        public abstract byte[] RetrieveCommand { get; }

        public abstract int RetrieveCommandLength { get; }

        public abstract byte[] StoreCommand { get; }

        public abstract int StoreCommandLength { get; }

        public abstract string StopCommandString { get; }

        protected static byte UbxSyncByte1 = 0xB5;

        protected static byte UbxSyncByte2 = 0x62;

        public abstract ReceiverCommandType CommandType { get; }

        /// <summary>
        /// The base parsers report that nothing was recognised; commands that read replies override
        /// the matching overload.
        /// </summary>
        public virtual bool Parse(string data)
        {
            return false;
        }

        public virtual bool Parse(byte[] data)
        {
            return false;
        }

        /// <summary>
        /// Method: CalculateCheckSum
        /// Description: Calculate the checksum for the command.
        /// </summary>
        /// <param name="buffer">The buffer containing the packet.</param>
        /// <param name="startIndex">The starting index of the packet</param>
        /// <param name="length">The number of bytes to sum</param>
        /// <param name="ckA">Holder for the first checksum byte</param>
        /// <param name="ckB">Holder for the second checksum byte</param>
        public void CalculateCheckSum(byte[] buffer, int startIndex, int length, out byte ckA, out byte ckB)
        {
            // Byte arithmetic wraps modulo 256, which is what gives the two checksum bytes.
            byte sum1 = 0;
            byte sum2 = 0;
            int i = 0;

            int arrayPos = startIndex;

            // Every byte from startIndex to startIndex + length - 1 is summed; the caller
            // must keep that range inside the buffer.
            while (i < length)
            {
                sum1 += buffer[arrayPos];
                // The second sum adds the running first sum, so byte order changes ckB. With bytes
                // 1, 2: ckA = 3, ckB = 1 + 3 = 4.
                sum2 += sum1;

                i++;
                arrayPos++;
            }

            ckA = sum1;
            ckB = sum2;
        }
    }
}
