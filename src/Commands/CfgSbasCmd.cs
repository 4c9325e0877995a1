using System;

using GarriDor.Enums;
using GarriDor.interfaces;

namespace GarriDor.Commands
{
    /// <summary>
    /// Provides the interface for sending SBAS configurations.
    /// </summary>
    /// <remarks>
    /// See PGM:33496P: u-Blox5 Protocol Specification, Revision 8 - June 15, 2007
    /// </remarks>
    public class CfgSbasCmd : UbloxCommand
    {
        /// <summary>
        /// Header bytes 2 and 3 of every frame. Parse matches replies on these two bytes.
        /// </summary>
        private const byte ClassId = 0x06;
        private const byte CmdId = 0x16;

        private const int _retrieveCommandLength = 8;
        /// <summary>
        /// The length bytes are 0,0, an empty payload, and the trailing two bytes are the checksum.
        /// If any header byte changes, both checksum bytes must be recalculated.
        /// </summary>
        private byte[] _retrieveCommandRequest = { UbxSyncByte1, UbxSyncByte2, ClassId, CmdId, 0x00, 0x00, 0x1C, 0x5A };

        /// <summary>
        /// Initializes a new instance of the <see cref="CfgSbasCmd" /> class.
        /// </summary>
        public CfgSbasCmd()
            : base()
        {
            // Defaults that apply until Parse or the registry values overwrite them.
            SbasMode = SbasModeEnum.Enabled;
            SbasUsage = SbasUsageEnum.RangingSource | SbasUsageEnum.DifferentialCorrection;
            MaxSbas = SbasTrackingChannelsEnum.One;
            SbasScanMode = SbasScanModeEnum.Auto;
        }

        /// <summary>
        /// Gets or sets SBAS mode.
        /// </summary>
        public SbasModeEnum SbasMode {get;set;}
        /// <summary>
        /// Gets or sets a value indicating how SBAS data will be used.
        /// </summary>
        public SbasUsageEnum SbasUsage {get;set;}
        /// <summary>
        /// Gets or sets the maximum number of SBAS channels.
        /// </summary>
        public SbasTrackingChannelsEnum MaxSbas {get;set;}
        /// <summary>
        /// Gets or sets what SBAS channels to use (scan mode 1).
        /// </summary>
        public SbasScanModeEnum SbasScanMode { get; set; }
        /// <summary>
        /// Gets what SBAS channels to use (scan mode 2).
        /// </summary>
        private byte ScanMode2 { get; set; }
        /// <summary>
        /// Gets what SBAS channels to use (scan mode 1).
        /// </summary>
        private UInt32 ScanMode1 { get; set; }
       /// <summary>
        /// Get what SBAS channels to use (scan mode 1)
        /// </summary>
        /// <returns>Scan mode</returns>
        private UInt32 GetScanMode1()
        {
            // The constants must mirror GetScanModeType. Otherwise a value written and read back
            // would come out as Other. Other and unlisted values are sent as 0, the same as Auto.
            switch (SbasScanMode)
            {
                case SbasScanModeEnum.Auto:
                    return 0;
                case SbasScanModeEnum.WAAS:
                    return 434176;
                case SbasScanModeEnum.EGNOS:
                    return 81;
                case SbasScanModeEnum.MSAS:
                    return 131584;
                case SbasScanModeEnum.GAGAN:
                    return 384;
                default:
                    return 0;
            }

        }
        /// <summary>
        /// Get the SBAS scan mode type
        /// </summary>
        /// <param name="value"></param>
        /// <returns>scan mode</returns>
        private SbasScanModeEnum GetScanModeType(UInt32 value)
        {
            // Any value not in this table, such as another bit combination, yields Other.
            switch (value)
            {
                case 0:
                    return SbasScanModeEnum.Auto;
                case 434176:
                    return SbasScanModeEnum.WAAS;
                case 81:
                    return SbasScanModeEnum.EGNOS;
                case 131584:
                    return SbasScanModeEnum.MSAS;
                case 384:
                    return SbasScanModeEnum.GAGAN;
                default:
                    return SbasScanModeEnum.Other;
            }

        }
        #region Base member overrides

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
            // Class in the high byte, id in the low byte: 6 * 256 + 22 = 1558.
            get { return (256 * CommandClass) + CommandMsgId; }
        }

        public override string CommandIDAsString
        {
            get { return string.Empty; }
        }

        public override string CommandString
        {
            get { return string.Empty; }
        }

        public override byte[] RetrieveCommand
        {
            get { return _retrieveCommandRequest; }
        }

        public override int RetrieveCommandLength
        {
            get { return _retrieveCommandLength; }
        }

        public override byte[] StoreCommand
        {
            get
            {
                return CreateStoreCommandFromClass();
            }
        }

        public override int StoreCommandLength
        {
            // 6 header bytes + 8 payload bytes + 2 checksum bytes.
            get { return 16; }
        }

        public override string StopCommandString
        {
            get { return string.Empty; }
        }
        
        public override ReceiverCommandType CommandType
        {
            get { return ReceiverCommandType.Setting; }
        }

        public override bool Parse(byte[] data)
        {
            // Only class and id are checked. data must hold at least 14 bytes, since indexes 6 to
            // 13 are read.
            if ((data[2] == CommandClass) && (data[3] == CommandMsgId))
            {
                #region Parse following CFG-SBAS data type

                //CFG-SBAS (SBAS Configuration)	
                // Message  Description	               Comments	                      Type   Value  Scale	Unit	Bits per Value
                // Field
                // mode	    SBAS Mode	               SBAS mode                             X1  	   1	   mixed	4
                // usage    use GEO for	               maximum usage	                     X1   	   1	   mixed	4
                // maxSBAS	Max nr GEOs for	           maximum number of geostationary 
                //                                        satellites (SBAS) that the 
                //                                        own receiver can search.	         X1   	   1	   mixed	4
                // reserved Not used and set to 0

                SbasMode = (SbasModeEnum)data[6];
                SbasUsage = (SbasUsageEnum)data[7];
                MaxSbas = (SbasTrackingChannelsEnum)data[8];
                ScanMode2 = data[9];
                // Payload bytes 10 to 13, least significant first.
                ScanMode1 = EndianAwareBitConverter.ToUInt32(data, 10, Endianness.Little);
                SbasScanMode = GetScanModeType(ScanMode1);

                // Raised only after every field is updated, so listeners see a complete set.
                RaiseCommandDataUpdatedEvent();
                return true;

                #endregion
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Creates the store command from class.
        /// </summary>
        /// <returns></returns>
        private byte[] CreateStoreCommandFromClass()
        {
            #region Build array for u-blox NMEA Controller

            // A new array is zero-filled, so reserved bytes that are never written go out as zero.
            var storeCommand = new byte[StoreCommandLength];

            storeCommand[0] = UbxSyncByte1;
            storeCommand[1] = UbxSyncByte2;
            storeCommand[2] = ClassId;
            storeCommand[3] = CmdId;
            //StoreCommandLength-8 (2 sync bytes, class, id, 2 length bytes and 2 checksum bytes)
            storeCommand[4] = 8; //8 decimal
            storeCommand[5] = 0x00; //high byte of the payload length

            // Message  Description	               Comments	                     Type   Value  Scale	Unit	Bits per Value
            // Field
            // mode	    SBAS Mode	                   SBAS mode                         X1  	   1	      mixed	4
            // usage    use GEO for	               maximum usage	                 X1   	   1	      mixed	4
            // maxSBAS	Max nr GEOs for	               maximum number of geostationary 
            //                                        satellites (SBAS) that the 
            //                                        own receiver can search.	         X1   	   1	      mixed	4
            // reserved0 Not used 

            var startIndex = 6;
            storeCommand[startIndex] = (byte)SbasMode;
            storeCommand[startIndex + 1] = (byte)SbasUsage;
            storeCommand[startIndex + 2] = (byte)MaxSbas;
            // Index 9 holds the scanmode2 value that Parse reads. It is always sent as zero,
            // whatever ScanMode2 holds.
            storeCommand[startIndex + 3] = 0x00;
            
            // scanmode parameters
            var scanMode1 = GetScanMode1();
            // Fills payload bytes 10 to 13.
            EndianAwareBitConverter.GetBytes(scanMode1, Endianness.Little).CopyTo(storeCommand, startIndex + 4);
            
            // scanmode 2 set to zero initially
            // reserved param set to 0 by default

            byte checkSumA;
            byte checkSumB;

            // Covers class, id, both length bytes and the 8 payload bytes: 12 bytes from index 2.
            // The results go to 14 and 15.
            CalculateCheckSum(storeCommand, 2, 12, out checkSumA, out checkSumB);

            storeCommand[14] = checkSumA;
            storeCommand[15] = checkSumB;

            #endregion
            return storeCommand;
        }
    }
}
