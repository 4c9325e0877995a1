/*
 * Names the two byte orders, most significant byte first or last.
 */
namespace GarriDor
{
    public enum Endianness
    {
        Big,
        Little
    }
}
