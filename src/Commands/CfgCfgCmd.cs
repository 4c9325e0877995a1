/*
 * Builds a fixed 21-byte UBX frame with class 0x06 and message ID 0x09. The frame holds two sync
 * bytes, the class and ID, a two-byte length, a 13-byte payload and a two-byte checksum. The
 * payload is three little-endian uint masks at offsets 6, 10 and 14, followed by one device byte
 * at offset 18. Reading StoreCommand rebuilds the frame each time, while RetrieveCommand and
 * RetrieveCommandLength throw.
 */
using System;
using GarriDor.interfaces;

namespace GarriDor.Commands
{
    public class CfgCfgCmd : UbloxCommand
    {
        #region Private Members
        private const byte ClassId = 0x06;
        private const byte CmdId = 0x09;
        /// <summary>
        /// 13 is the three 4-byte masks plus the single device byte, and it is also the value
        /// written to the frame's length field.
        /// </summary>
        private const int _payloadLength = 13;
        #endregion

        #region Public Properties
        public override byte CommandClass
        {
            get { return ClassId; }
        }

        public override byte CommandMsgId
        {
            get { return CmdId; }
        }

        public override int CommandID
        {
            // 6 * 256 + 9 = 1545
            get { return 1545; }
        }

        public override string CommandIDAsString
        {
            get { return String.Empty; }
        }

        public override string CommandString
        {
            get { return String.Empty; }
        }

        public override byte[] RetrieveCommand
        {
            get { throw new NotSupportedException(); }
        }

        public override int RetrieveCommandLength
        {
            get { throw new NotSupportedException(); }
        }

        public override byte[] StoreCommand
        {
            get { return BuildStoreCmd(); }
        }

        public override int StoreCommandLength
        {
            // 21 = 2 sync + class + ID + 2 length + 13 payload + 2 checksum, and BuildStoreCmd
            // sizes its array from this.
            get { return 21; }
        }

        private byte[] BuildStoreCmd()
        {
            // 17 covers class, ID, both length bytes and the 13 payload bytes; starting at index 2
            // leaves the sync bytes out, so bytes 2 to 18 are summed.
            const int summedLength = 17;
            int startIndex = 2;

            byte ckA = 0;
            byte ckB = 0;

            byte[] result = new byte[StoreCommandLength];
            result[0] = UbxSyncByte1;
            result[1] = UbxSyncByte2;
            result[2] = CommandClass;
            result[3] = CommandMsgId;
            // With the high byte at 0 this is the little-endian length field.
            result[4] = _payloadLength;
            result[5] = 0;

            int offset = 6;

            ClearFlag = 0x00;
            EndianAwareBitConverter.GetBytes(ClearFlag, Endianness.Little).CopyTo(result, offset);
            
            // The bit is set on the current StoreFlag value, so bits kept from earlier builds
            // survive; ClearFlag and LoadFlag are reset to zero on every build.
            StoreFlag = ByteArrayExtensions.SetBit(StoreFlag, 3);
            EndianAwareBitConverter.GetBytes(StoreFlag, Endianness.Little).CopyTo(result, offset + 4);

            LoadFlag = 0x00;
            EndianAwareBitConverter.GetBytes(LoadFlag, Endianness.Little).CopyTo(result, offset + 8);

            result[offset + 12] = DeviceBatteryBackedRAM;

            CalculateCheckSum(result, startIndex, summedLength, out ckA, out ckB);
            // The two checksum bytes follow the last payload byte at index 18.
            result[19] = ckA;
            result[20] = ckB;
            
            return result;
        }

        protected byte DeviceBatteryBackedRAM
        {
            get
            {
                //BBR:             This mask selects BBR sections to act upon.
                //                 1 = Battery backed RAM.
                return 1;
            }
        }

        protected uint LoadFlag
        {
            get;
            set;
        }

        protected uint StoreFlag
        {
            get;
            set;
        }

        protected uint ClearFlag
        {
            get;
            set;
        }

        public override string StopCommandString
        {
            get { return String.Empty; }
        }

        public override ReceiverCommandType CommandType
        {
            get { return ReceiverCommandType.Setting; }
        }
        #endregion

        public override bool  Parse(byte[] data)
        {
        	// Reports success for any input, null included, without reading it.
        	return true;
        }
    }
}
