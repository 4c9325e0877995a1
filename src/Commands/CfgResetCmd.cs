/*
 * Describes one fixed binary receiver command with class 0x06 and message id 0x04. It exposes a
 * prebuilt frame as its retrieve bytes and reports itself as a setting. It has no text form and no
 * store frame, and Parse reports success for any input without inspecting it.
 */
namespace GarriDor.Commands
{
    using interfaces;

    /// <summary>
    /// Intended for development use only.
    /// </summary>
    /// <see cref="similar">https://wiki.u-blox.com/index.php/CFG_RST</see>
    public class CfgResetCmd : UbloxCommand
    {
        private const byte ClassId               = 0x06;
        private const byte CmdId                 = 0x04;
        private const int  _retrieveCommandLength = 12;
        /// <summary>
        /// The frame is prebuilt with the two sync bytes, the class and the id at the front; its
        /// element count, 12, must stay equal to _retrieveCommandLength.
        /// </summary>
        private byte[]     _retrieveCommand       = { UbxSyncByte1, UbxSyncByte2, ClassId, CmdId, 0x04, 0x00, 0x00, 0x00, 0x08, 0x00, 0x16, 0x74 }; 
        #region Constructor

        public CfgResetCmd()
        {
        }

        #endregion

        #region IUBXCommand Members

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
            // The value is hard-coded, so it does not follow changes to ClassId or CmdId.
            get { return 1540; }
            // classID shifted 8 bits to 1536 + cmdID = 1540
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
            // Returns the field's array itself rather than a copy, so a caller that alters it
            // alters every later send.
            get 
            { return _retrieveCommand; }
        }

        public override int RetrieveCommandLength
        {
            get { return _retrieveCommandLength; }
        }

        public override byte[] StoreCommand
        {
            // Returns null with length 0; GPSPortHandler.WriteCommand(byte[], int) throws
            // ArgumentNullException if it is given this value.
            get { return null; }
        }

        public override int StoreCommandLength
        {
            get { return 0; }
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
            return true;
        }

        #endregion
    }
}
