using System;

namespace GarriDor
{
	/// <summary>
	/// Bit numbers count from 0, the least significant bit. Each setter returns a new value and
	/// leaves the argument unchanged, so the caller has to assign the result.
	/// </summary>
	public static class ByteArrayExtensions
	{
		/// <summary>
		/// Gets the bit as int at bit number
		/// </summary>
		/// <returns>The bit.</returns>
		/// <param name="value">Value.</param>
		/// <param name="bitNumber">Bit number.</param>
		public static int GetBit(this byte value, int bitNumber)
		{
			if (value.IsBitSet(bitNumber) == false)
			{
				return 0;
			}
			return 1;

		}
		public static byte GetHighNibble(this byte value)
		{
			// For a byte, the shift alone already yields 0 to 15, for example 0xA7 gives 0x0A.
			return (byte)((value >> 4) & 0xFF);
		}

		public static byte GetLowNibble(this byte value)
		{
			return (byte)(value & 0xF);
		}

		public static bool IsBitSet(this byte value, int bitNumber)
		{
			return ((value >> bitNumber) & 1) != 0;
		}


		public static byte SetBit(this byte value, int bitNumber)
		{
			value |= (byte)(1 << bitNumber);
			return value;
		}

		public static uint SetBit(this uint value, int bitNumber)
		{
			// For bitNumber 31 the int shift gives a negative value, but the uint cast keeps the
			// same bit pattern.
			value |= (uint)(1 << bitNumber);
			return value;
		}

		public static byte ClearBit(this byte value, int bitNumber)
		{
			value &= (byte)~(1 << bitNumber);
			return value;
		}

		public static byte ToggleBit(this byte value, int bitNumber)
		{
			value ^= (byte)(1 << bitNumber);
			return value;
		}

		/// <summary>
		/// Extracts a subarray from an array.
		/// </summary>
		/// <typeparam name="T">Array type</typeparam>
		/// <param name="data">Array to extract data from.</param>
		/// <param name="index">Starting position to extract.</param>
		/// <param name="length">Amount of items to extract from array.</param>
		public static T[] SubArray<T>(this T[] data, int index, int length)
		{
			// Throws when index plus length runs past the end of data. A length of 0 returns an
			// empty array.
			T[] result = new T[length];
			Array.Copy(data, index, result, 0, length);
			return result;
		}
	}
}
