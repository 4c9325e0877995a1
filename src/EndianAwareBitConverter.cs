/*
 * Converts between byte arrays and two- or four-byte integers in a chosen byte order, placing each
 * byte by shifts instead of relying on the machine's order. Reads go through ReadValue, which puts
 * byte i at bit 8*i and picks its source index from the endianness; GetBytes does the mirror step
 * for writing.
 */
namespace GarriDor
{
    /// <summary>
    /// Reads and writes multi-byte values in the byte order named, whatever the machine's own.
    /// </summary>
    public static class EndianAwareBitConverter
    {
        /// <summary>
        /// Returns a copy of data[index .. index + length - 1] in reverse order.
        /// </summary>
        public static byte[] GetReversedChunk(byte[] data, int index, int length)
        {
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // Example: data {1, 2, 3, 4}, index 1, length 2 gives {3, 2}.
                result[i] = data[index + length - 1 - i];
            }
            return result;
        }

        public static ushort ToUInt16(byte[] data, int index, Endianness endianness)
        {
            return (ushort)ReadValue(data, index, 2, endianness);
        }

        public static int ToInt32(byte[] data, int index, Endianness endianness)
        {
            // The cast reinterprets the four bytes' bits, so 0xFFFFFFFF yields -1 in the default
            // unchecked context.
            return (int)ReadValue(data, index, 4, endianness);
        }

        public static uint ToUInt32(byte[] data, int index, Endianness endianness)
        {
            return ReadValue(data, index, 4, endianness);
        }

        public static byte[] GetBytes(uint value, Endianness endianness)
        {
            byte[] result = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int position = (endianness == Endianness.Little) ? i : 3 - i;
                result[position] = (byte)(value >> (8 * i));
            }
            return result;
        }

        private static uint ReadValue(byte[] data, int index, int length, Endianness endianness)
        {
            uint value = 0;
            for (int i = 0; i < length; i++)
            {
                // Example: bytes 0x12, 0x34 at index read as 0x3412 for Little and 0x1234 for Big.
                int position = (endianness == Endianness.Little) ? index + i : index + length - 1 - i;
                value |= (uint)data[position] << (8 * i);
            }
            return value;
        }
    }
}
