/*
 * Controls a u-blox receiver through an IGPSPortHandler. The public Retrieve, Push, Save and
 * StopNmea methods write a command's bytes to the port and register a result in a
 * DeviceCommandTable under that command's CommandID. When the port handler raises
 * ParseReceivedData, the frame's class and message id are used to look up the pending result, and
 * its command parses the frame. ValidateByte separately assembles raw bytes into frames using the
 * sync bytes and the length field, then hands each frame to a handler supplied by the caller. The
 * configuration properties read and write the shared CfgNav5Cmd and CfgSbasCmd objects, so a push
 * sends whatever values were last set or parsed.
 */
using System;
using System.Text;
using GarriDor.Commands;
using GarriDor.Enums;
using GarriDor.eventArgs;
using GarriDor.Exceptions;
using GarriDor.interfaces;
using System.Collections.ObjectModel;
using GarriDor;

namespace GarriDor
{

/// <summary> The UbloxGPSReceiver class represents a ublox GPS device such as the NEO7M.
/// </summary>	
public class UbloxGPSReceiver : IGPSDeviceReceiver
{

	#region Private Declares
	/// <summary>
	/// Used twice in ValidateByte. The length field is read on the byte that arrives when 5 bytes
	/// are buffered. A frame is emitted once the buffer holds 5 + dataLength + 2 bytes.
	/// </summary>
	private const int CONSTHEADERLENGTH = 5;
	private const int CONSTCKSUMLENGTH = 2;

	private readonly IGPSPortHandler _gpsPortHandler;

	private readonly IDeviceLogger _logger;

	/// <summary>
	/// Keyed by CommandID; for CfgNav5Cmd that is the class shifted left by 8 plus the message id,
	/// which gives 0x0624. The Send methods add entries, and OnParseReceivedData looks them up.
	/// </summary>
	private readonly DeviceCommandTable _pendingCommands;

	#endregion

	/// <summary>
	/// StopNmea sends this command's retrieve bytes, and SaveConfiguration sends _cfgCfgCmd's store
	/// bytes.
	/// </summary>
	private CfgResetCmd _cfgResetCmd;
	private CfgCfgCmd _cfgCfgCmd;

	#region Properties

	/// <summary>
	/// A single shared instance: the DynamicModel and StaticHoldThreshold properties write into it,
	/// parsed replies overwrite it, and PushCfgNav5Data serializes it.
	/// </summary>
	public CfgNav5Cmd CfgNav5Cmd {get; private set;}

	public CfgSbasCmd CfgSbasCmd {get; private set;}


	public UbloxGPSReceiver(IDeviceLogger logger, IGPSPortHandler gpsPortHandler)
	{
		_logger=logger;

		_gpsPortHandler=gpsPortHandler;
		_pendingCommands = new DeviceCommandTable();

		// With a null port handler no frames arrive here, and every Send method returns null.
		if (_gpsPortHandler != null)
		{
			_gpsPortHandler.ParseReceivedData+=OnParseReceivedData;
		}

		//COMMAND TABLE
		//these are the receiver command tables we'll bind to for configs later
		CfgNav5Cmd =new CfgNav5Cmd();
		// Both handlers attached here have empty bodies, so parse updates trigger nothing else in
		// this class.
		CfgNav5Cmd.CommandDataUpdated+=CfgNav5Cmd_CommandDataUpdated;

		CfgSbasCmd =new CfgSbasCmd();
		CfgSbasCmd.CommandDataUpdated+=CfgSbasCmd_CommandDataUpdated;

		_cfgResetCmd =new CfgResetCmd();
		_cfgCfgCmd =new CfgCfgCmd();
	}

	void CfgSbasCmd_CommandDataUpdated(object sender, EventArgs e)
	{

	}

	void CfgNav5Cmd_CommandDataUpdated(object sender, EventArgs e)
	{

	}
	//CfgNav5Cmd
	//=============
	public DynamicModelEnum DynamicModel {
		get {
			return CfgNav5Cmd.DynamicModel;
		}
		set {
			CfgNav5Cmd.DynamicModel=value;
		}
	}

	public double StaticHoldThreshold {
		get {
			return CfgNav5Cmd.StaticHoldThreshold;
		}
		// No range check here; the value goes straight to CfgNav5Cmd.
		set {
			CfgNav5Cmd.StaticHoldThreshold=value;
		}
	}
	//CfgSBAS
	//============
	public SbasModeEnum SbasMode {
		get {
			return CfgSbasCmd.SbasMode;
		}
		set {
			CfgSbasCmd.SbasMode=value;
		}
	}

	public SbasUsageEnum SbasUsage {
		get {
			return CfgSbasCmd.SbasUsage;
		}
		set {
			CfgSbasCmd.SbasUsage=value;
		}
	}

	public SbasTrackingChannelsEnum MaxSbas {
		get {
			return CfgSbasCmd.MaxSbas;
		}
		set {
			CfgSbasCmd.MaxSbas=value;
		}
	}

	public SbasScanModeEnum SbasScanMode {
		get {
			return CfgSbasCmd.SbasScanMode;
		}
		set {
			CfgSbasCmd.SbasScanMode=value;
		}
	}

	#endregion

	#region Public Methods


	public IDeviceCommandResult RetrieveCfgNav5Data()
	{
		_logger.Info("Sending CfgNav5 RetrieveCommand NOW!");
		return SendRetrieveCommand(CfgNav5Cmd);
	}

	public IDeviceCommandResult PushCfgNav5Data()
	{
		// These flags are never cleared here, so they stay true on the shared command for later
		// pushes.
		CfgNav5Cmd.ApplyDynamicModel = true;
		CfgNav5Cmd.ApplyStaticHoldSettings = true;

		_logger.Info("storing CfgNav5 data");

		return SendStoreCommand(CfgNav5Cmd);
	}

	private DeviceCommandResult SendStoreCommand(UbloxCommand cmd)
	{
		DeviceCommandResult result=null;
		if (_gpsPortHandler != null)
		{
			try
			{
				// For CfgNav5Cmd, StoreCommand rebuilds the array on every read, so the logged
				// bytes and the written bytes come from two separate builds of the same property
				// values.
				_logger.Info(BitConverter.ToString(cmd.StoreCommand));
				// If WriteCommand throws GPSWritePortException, nothing is registered and null is
				// returned. Exceptions of other types propagate to the caller.
				_gpsPortHandler.WriteCommand(cmd.StoreCommand, cmd.StoreCommandLength);

				result = new UbloxCommandResult(cmd);
				// The first-registration flag is ignored, so sending the same command again before
				// a reply adds a second result under the same key.
				_pendingCommands.RegisterCommandResult(cmd.CommandID, result, null);
			}
			catch (GPSWritePortException ex)
			{
				_logger.Error(ex.Message, ex);
			}
		}
		return result;
	}

	private DeviceCommandResult SendRetrieveCommand(UbloxCommand cmd)
	{
		DeviceCommandResult result=null;
		if (_gpsPortHandler != null)
		{
			try
			{
				// Unlike the store path, these bytes are not logged. For CfgNav5Cmd they are the
				// fixed 8-byte request built in its constructor.
				_gpsPortHandler.WriteCommand(cmd.RetrieveCommand, cmd.RetrieveCommandLength);

				result = new UbloxCommandResult(cmd);
				_pendingCommands.RegisterCommandResult(cmd.CommandID, result, null);
			}
			catch (GPSWritePortException ex)
			{
				_logger.Error(ex.Message, ex);
			}
		}
		return result;
	}

	public IDeviceCommandResult StopNmea()
	{
		// Sends _cfgResetCmd's retrieve bytes, not its store bytes.
		return SendRetrieveCommand(_cfgResetCmd);
	}

	//CfgSBAS
	//------
	public IDeviceCommandResult RetrieveCfgSbasData()
	{
		return SendRetrieveCommand(CfgSbasCmd);
	}

	public IDeviceCommandResult PushCfgSbasData()
	{
		_logger.Info("sending SBAS data to receiver.");
		return SendStoreCommand(CfgSbasCmd);
	}

	public IDeviceCommandResult SaveConfiguration()
	{
		return SendStoreCommand(_cfgCfgCmd);
	}
	#endregion
	#region Private Methods

	/// <summary>
	/// Handles the parse received data event for a complete frame.
	/// </summary>
	/// <param name="sender">The port handler.</param>
	/// <param name="e">The frame's bytes.</param>
	private void OnParseReceivedData(object sender, ParseReceivedDataEventArgs e)
	{
		Int16 msgId = GetMessageId(e.ByteData);

		_logger.Info(String.Format("Parsing data for msgId:{0}", msgId.ToString("X4")));
		// An id with nothing pending yields an empty collection, so the frame is only logged.
		Collection<DeviceCommandResult> results = _pendingCommands.GetResultsForCommand(msgId);

		if (results.Count > 0)
		{
			// Only the first registered result is used. The cast holds for results added by the
			// Send methods, which all create UbloxCommandResult.
			UbloxCommand cmd = ((UbloxCommandResult)results[0]).Command;
			// CfgNav5Cmd.Parse returns false when the class or id bytes do not match its own. That
			// failure is logged, and the result is still completed below.
			if (cmd.Parse(e.ByteData) == false)
			{
				_logger.Error(String.Format("Parsing cmd:'{0}' failed.", cmd.CommandID.ToString("X4")));
			}
			// The result is completed directly rather than through
			// _pendingCommands.CompleteCommand, so its table entry stays registered.
			results[0].Complete(false);
		}
	}

	/// <summary>
	/// Gets the message id filed from bytes returned from the GPS device
	/// Because the GPS device doesn't return ID:0x12D's byte like this:
	/// D2 0B instead of 06 2D we reverse the order.
	/// </summary>
	/// <returns>The message id.</returns>
	/// <param name="data">Data.</param>
	private Int16 GetMessageId(byte[] data)
	{
		// The class and id bytes are reversed before BitConverter reads them. On a little-endian
		// host, class 0x06 and id 0x24 therefore give 0x0624, the same value CfgNav5Cmd.CommandID
		// computes.
		byte[] msgIdBytes = EndianAwareBitConverter.GetReversedChunk(data, 2, 2);
		return BitConverter.ToInt16(msgIdBytes, 0);
	}

	/// <summary>
	/// Validates the passed byte.  This method is used to receive data asynchronously via the serial port
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="readState">Read state.</param>
	/// <param name="byteBuffer">Byte buffer.</param>
	/// <param name="byteBufferSize">Byte buffer size.</param>
	/// <param name="byteBufferLength">Byte buffer length.</param>
	/// <param name="headerLength"></param>
	/// <param name="dataLength"></param>
	/// <param name="stringBuilder">String builder.</param>
	/// <param name="parseDataEventHandler">Parse data event handler.</param>
	public void ValidateByte(byte data, ref BinaryReadState readState, ref byte[] byteBuffer, int byteBufferSize, ref int byteBufferLength, ref int headerLength, ref int dataLength, ref StringBuilder stringBuilder, EventHandler<ParseReceivedDataEventArgs> parseDataEventHandler)
	{
		//message header			(5  byte)
		//class ID					(1	byte)
		//message ID				(1	byte)
		//length					(2	bytes)
		//payload					(N	bytes)
		//checksum					(2	bytes)
		//--------------------------------
		//total					   11	bytes
		if (data == 0xB5)
		{
			// 0xB5 starts a frame only when waiting. Inside the header it abandons the partial
			// frame, and during ReceivingBinaryData it is kept as ordinary data.
			if (readState == BinaryReadState.WaitingForData)
			{
				readState = BinaryReadState.StartSyncByte1;
				try
				{
					byteBuffer[byteBufferLength] = data;
				}
				catch (IndexOutOfRangeException)
				{
					_logger.Error(String.Format("Validate Byte:WaitingForData,byteBufferLength:{0},IndexOutOfRange,{1}", byteBufferLength, byteBufferSize));
					byteBufferLength = 0;
					headerLength = 0;
					dataLength = 0;
					// After an overflow the counters restart, and this 0xB5 is stored at index 0
					// so the new frame still begins at the start of the buffer.
					byteBuffer[byteBufferLength] = data;
				}
				byteBufferLength += 1;
			}
			else if ((readState == BinaryReadState.StartSyncByte1) || (readState == BinaryReadState.StartSyncByte2))
			{
				// The buffer is emptied and this 0xB5 is not stored, so the parser waits for the
				// next 0xB5.
				readState = BinaryReadState.WaitingForData;
				byteBufferLength = 0;
			}
			else if (readState == BinaryReadState.ReceivingBinaryData)
			{
				try
				{
					byteBuffer[byteBufferLength] = data;
					byteBufferLength += 1;
				}
				catch (IndexOutOfRangeException)
				{
					_logger.Error(String.Format("Validate Byte:ReceivingBinaryData1,byteBufferLength:{0},IndexOutOfRange,{1}", byteBufferLength, byteBufferSize));
					byteBufferLength = 0;
					headerLength = 0;
					dataLength = 0;
					readState = BinaryReadState.WaitingForData;
				}
			}
		}
		else if (data == 0x62)
		{
			// 0x62 is accepted as the second sync byte only right after 0xB5. In WaitingForData it
			// matches no branch and is dropped.
			if (readState == BinaryReadState.StartSyncByte1)
			{
				readState = BinaryReadState.StartSyncByte2;
				try
				{
					byteBuffer[byteBufferLength] = data;
					byteBufferLength += 1;
				}
				catch (IndexOutOfRangeException)
				{
					_logger.Error(String.Format("Validate Byte:StartSyncByte2,byteBufferLength:{0},IndexOutOfRange,{1}", byteBufferLength, byteBufferSize));
					// On overflow the two sync bytes are rewritten at the start of the buffer so
					// the frame can continue.
					byteBuffer[0] = 0xB5;
					byteBuffer[1] = data;
					byteBufferLength = 2;
				}
			}
			else if (readState == BinaryReadState.StartSyncByte2)
			{
				// A 0x62 among the class, id or length bytes resets the parser.
				readState = BinaryReadState.WaitingForData;
				byteBufferLength = 0;
			}
			else if (readState == BinaryReadState.ReceivingBinaryData)
			{
				try
				{
					byteBuffer[byteBufferLength] = data;
					byteBufferLength += 1;
				}
				catch (IndexOutOfRangeException)
				{
					_logger.Error(String.Format("Validate Byte:ReceivingBinaryData2,byteBufferLength:{0},IndexOutOfRange,{1}", byteBufferLength, byteBufferSize));
					byteBufferLength = 0;
					headerLength = 0;
					dataLength = 0;
					readState = BinaryReadState.WaitingForData;
				}
			}
		}
		else if ((byteBufferLength == CONSTHEADERLENGTH) && (readState == BinaryReadState.StartSyncByte2))
		{
			// This byte is stored at index 5 and read little-endian together with index 4 as the
			// payload length. For example, the bytes 0x24 0x00 give a dataLength of 36.
			readState = BinaryReadState.ReceivingBinaryData;
			byteBuffer[byteBufferLength] = data;
			dataLength = EndianAwareBitConverter.ToUInt16(byteBuffer, byteBufferLength - 1, Endianness.Little);
			byteBufferLength += 1;
		}
		else if ((readState == BinaryReadState.ReceivingBinaryData) || (readState == BinaryReadState.StartSyncByte2))
		{
			// Class, id and first length byte, then all later data bytes, are appended here one
			// per call.
			try
			{
				byteBuffer[byteBufferLength] = data;
				byteBufferLength += 1;
			}
			catch (IndexOutOfRangeException)
			{
				_logger.Error(String.Format("Validate Byte:ReceivingBinaryData4,byteBufferLength:{0},IndexOutOfRange,{1} header:{2} data:{3}", byteBufferLength, byteBufferSize, headerLength, dataLength));
				byteBufferLength = 0;
				headerLength = 0;
				dataLength = 0;
				readState = BinaryReadState.WaitingForData;
			}
		}
		// Checked after every byte. For example, with a dataLength of 36 the handler fires when
		// the buffer reaches 43 bytes.
		if ((byteBufferLength >= CONSTHEADERLENGTH) && (byteBufferLength == (CONSTHEADERLENGTH + dataLength + CONSTCKSUMLENGTH)) && (readState == BinaryReadState.ReceivingBinaryData))
		{
		

			if (parseDataEventHandler != null)
			{
				// The handler receives a copy of exactly byteBufferLength bytes, so the caller's
				// buffer can be reused for the next frame.
				byte[] bytes = new byte[byteBufferLength];
				Buffer.BlockCopy(byteBuffer, 0, bytes, 0, byteBufferLength);
					
				parseDataEventHandler(this, new ParseReceivedDataEventArgs(string.Empty, bytes, false));
			}
				
			// The counters and state are reset even when no handler was passed, so the frame is
			// discarded.
			byteBufferLength = 0;
			headerLength = 0;
			dataLength = 0;
			readState = BinaryReadState.WaitingForData;
		}
	}
	#endregion
	/// <summary>
	/// Removes the ParseReceivedData subscription made in the constructor.
	/// </summary>
	~UbloxGPSReceiver()
	{
		if (_gpsPortHandler != null)
		{
			_gpsPortHandler.ParseReceivedData -= OnParseReceivedData;
		}
	}
}
}
