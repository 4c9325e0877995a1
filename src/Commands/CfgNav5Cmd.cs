using System;
using GarriDor.Enums;

namespace GarriDor.Commands
{
/// <summary>
/// Builds the UBX CFG-NAV5 poll and set frames and parses the receiver's reply back into these
/// properties. Class 0x06 and id 0x24 give CommandID 0x0624.
/// </summary>
public class CfgNav5Cmd : UbloxCommand
{
	private const byte ClassId = 0x06;
	private const byte CmdId = 0x24;
	private byte[] _retrieveCommandRequest;
	private const int _retrieveCommandLength = 8;

	public CfgNav5Cmd()
	{
		// Fixed 8-byte poll frame: two sync bytes, class, id, zero payload length, and a
		// precomputed two-byte checksum. Changing class or id here also means recomputing the last
		// two bytes.
		this._retrieveCommandRequest = new byte[] {UbxSyncByte1, UbxSyncByte2, ClassId, CmdId, 0x00, 0x00, 0x2A, 0x84};
		// Every Apply flag starts false, so a fresh instance asks for no parameter groups until
		// the caller opts in.
		ApplyDynamicModel = false;
		ApplyMinimumElevation = false;
		ApplyFixModeSettings = false;
		ApplyDRLimitSettings = false;
		ApplyPositionMaskSettings = false;
		ApplyTimeMaskSettings = false;
		ApplyStaticHoldSettings = false;
	}

	public bool ApplyDynamicModel { get; set; }

	public bool ApplyMinimumElevation { get; set; }

	public bool ApplyFixModeSettings { get; set; }

	public bool ApplyDRLimitSettings { get; set; }

	public bool ApplyPositionMaskSettings { get; set; }

	public bool ApplyTimeMaskSettings { get; set; }

	public bool ApplyStaticHoldSettings { get; set; }

	/// <summary>
	/// Rebuilt from the Apply flags on every StoreCommand read. Overwritten by byte 6 of a parsed
	/// reply.
	/// </summary>
	private byte ParameterMask { get; set; }

	public DynamicModelEnum DynamicModel { get; set; }

	public FixModeEnum FixMode { get; set; }

	public double FixedAltitude { get; set; }

	public double FixedAltitudeVariance { get; set; }

	public sbyte MinimumElevation { get; set; }

	public byte MaxDeadReckoningTime { get; set; }

	public double PdopMask { get; set; }

	public double TdopMask { get; set; }

	public ushort PositionAccuracyMask { get; set; }

	public ushort TimeAccuracyMask { get; set; }

	public double StaticHoldThreshold { get; set; }

	#region implemented abstract members of UbloxCommand
	public override byte CommandClass
	{
		get
		{
			return ClassId;
		}
	}

	public override byte CommandMsgId
	{
		get
		{
			return CmdId;
		}
	}

	public override int CommandID
	{
		get
		{
			// Class in the high byte and id in the low byte: (0x06 << 8) + 0x24 = 0x0624.
			// GetMessageId in the receiver builds the same value from an incoming frame, so the
			// two must stay in step.
			return (ClassId << 8) + CmdId;
		}
	}

	public override string CommandIDAsString
	{
		get
		{
			return string.Empty;
		}
	}

	public override string CommandString
	{
		get
		{
			return string.Empty;
		}
	}

	public override byte[] RetrieveCommand
	{
		get
		{
			return this._retrieveCommandRequest;
		}
	}

	public override int RetrieveCommandLength
	{
		get
		{
			return _retrieveCommandLength;
		}
	}

	public override byte[] StoreCommand
	{
		get
		{
			// A new frame is built on each read, so reading this twice yields two separate arrays.
			return CreateStoreCommandFromClass();
		}
	}

	/// <summary>
	/// Frame layout: 6 header bytes, a 36-byte (0x24) payload at offset 6, and a 2-byte checksum at
	/// 42 and 43, for 44 bytes in all. Bytes that are never set stay zero from array allocation.
	/// </summary>
	private byte[] CreateStoreCommandFromClass()
	{
		byte[] cmd = new byte[this.StoreCommandLength];

		SetParameterMask();

		//header
		cmd[0] = UbxSyncByte1;
		cmd[1] = UbxSyncByte2;
		cmd[2] = ClassId;
		cmd[3] = CmdId;

		//length
		cmd[4] = 0x24;
		cmd[5] = 0x00;

		//the rest of the message
		int start = 6;
		cmd[start] = 0xFF;
		cmd[start + 1] = 0xFF; //apply all parameters
		cmd[start + 2] = (byte)DynamicModel;
		cmd[start + 3] = (byte)FixMode;

		// Rounded to the nearest centimetre, so a value read from the receiver goes back unchanged.
		// Values beyond the range of int do not fit.
		int locationFixedAltitude = (int)Math.Round(FixedAltitude * 100); //fixed altitude supplied in meters scaled by 0.01
		BitConverter.GetBytes(locationFixedAltitude).CopyTo(cmd, start + 4);

		// For example, 1.5 m^2 is sent as 15000.
		UInt32 locationFixedAltitudeVariance = (uint)(FixedAltitudeVariance * 10000); //fixed altitude variance supplied in m^2 scale by 0.0001
		BitConverter.GetBytes(locationFixedAltitudeVariance).CopyTo(cmd, start + 8);
		cmd[start + 12] = (byte)MinimumElevation;
		cmd[start + 13] = MaxDeadReckoningTime;

		// For example, a mask of 2.5 is sent as 25. The cast truncates, so 2.57 is sent as 25.
		UInt16 pdop = (ushort)(PdopMask * 10); //supplied in units of 0.1
		BitConverter.GetBytes(pdop).CopyTo(cmd, start + 14);
		UInt16 tdop = (ushort)(TdopMask * 10); //supplied in units of 0.1
		BitConverter.GetBytes(tdop).CopyTo(cmd, start + 16);
		BitConverter.GetBytes(PositionAccuracyMask).CopyTo(cmd, start + 18);
		BitConverter.GetBytes(TimeAccuracyMask).CopyTo(cmd, start + 20);


		// Rounded to the nearest hundredth, so 2.3 is sent as 230. Only one byte is available, so
		// the largest value that fits is 2.55 (sent as 255). Larger inputs wrap in the byte cast.
		cmd[start + 22] = (byte)Math.Round(StaticHoldThreshold * 100); //supplied in units of 0.01
		cmd[start + 28] = 0x01; //utc standard identifier (determines how navigation solutions are converted to UTC)
		//end rest of message

		//checksum
		byte ckSumA = 0x00; //the sum of all bytes between 0x2 and 0x28
		byte ckSumB = 0x00; //the sum of all bytes between 0x2 and 0x28
		// The checksum covers the 40 bytes from the class byte at index 2 through index 41, so it
		// must run after every payload byte is written.
		CalculateCheckSum(cmd, 2, 40, out ckSumA, out ckSumB);
		cmd[42] = ckSumA;
		cmd[43] = ckSumB;

		return cmd;
	}

	/// <summary>
	/// Bit n is set only when the matching Apply flag is true. The mask starts at 0, so the
	/// ClearBit branches leave it as it is.
	/// </summary>
	private void SetParameterMask()
	{
		this.ParameterMask = 0;

		if (ApplyDynamicModel)
			this.ParameterMask = this.ParameterMask.SetBit(0); //dynamic model bit
		else
			this.ParameterMask = this.ParameterMask.ClearBit(0);

		if (ApplyMinimumElevation)
			this.ParameterMask = this.ParameterMask.SetBit(1);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(1);

		if (ApplyFixModeSettings)
			this.ParameterMask = this.ParameterMask.SetBit(2);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(2);

		if (ApplyDRLimitSettings)
			this.ParameterMask = this.ParameterMask.SetBit(3);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(3);

		if (ApplyPositionMaskSettings)
			this.ParameterMask = this.ParameterMask.SetBit(4);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(4);

		if (ApplyTimeMaskSettings)
			this.ParameterMask = this.ParameterMask.SetBit(5);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(5);

		if (ApplyStaticHoldSettings)
			this.ParameterMask = this.ParameterMask.SetBit(6);
		else
			this.ParameterMask = this.ParameterMask.ClearBit(6);
	}

	/// <summary>
	/// Must match the size of the array built in CreateStoreCommandFromClass and the count handed
	/// to WriteCommand.
	/// </summary>
	public override int StoreCommandLength
	{
		get
		{
			return 44;
		}
	}

	public override string StopCommandString
	{
		get
		{
			return string.Empty;
		}
	}

	public override interfaces.ReceiverCommandType CommandType
	{
		get
		{
			return interfaces.ReceiverCommandType.Setting;
		}
	}

	/// <summary>
	/// Offsets assume a whole frame starting at the first sync byte, so payload byte k is at data[6
	/// + k]. Returns false and changes nothing when the class or id does not match.
	/// </summary>
	public override bool Parse(byte[] data)
	{
		if (data[2] == ClassId && data[3] == CommandMsgId)
		{
			this.ParameterMask = data[6];
			this.DynamicModel = (DynamicModelEnum)data[8];
			this.FixMode = (FixModeEnum)data[9];
			// These are the inverse of the store scalings: 1234 becomes 12.34 m, and 25 becomes
			// 2.5.
			this.FixedAltitude = EndianAwareBitConverter.ToInt32(data, 10, Endianness.Little) * 1e-2;
			this.FixedAltitudeVariance = EndianAwareBitConverter.ToUInt32(data, 14, Endianness.Little) * 1e-4;
			this.MinimumElevation = (sbyte)data[18];
			this.MaxDeadReckoningTime = data[19];
			this.PdopMask = EndianAwareBitConverter.ToUInt16(data, 20, Endianness.Little) * 0.1;
			this.TdopMask = EndianAwareBitConverter.ToUInt16(data, 22, Endianness.Little) * 0.1;
			this.PositionAccuracyMask = EndianAwareBitConverter.ToUInt16(data, 24, Endianness.Little);
			this.TimeAccuracyMask = EndianAwareBitConverter.ToUInt16(data, 26, Endianness.Little);
			this.StaticHoldThreshold = data[28] * 0.01;

			// Raised only after every field is assigned, so handlers see a consistent set of
			// values.
			this.RaiseCommandDataUpdatedEvent();

			return true;
		}
		return false;
	}

	#endregion
}
}
