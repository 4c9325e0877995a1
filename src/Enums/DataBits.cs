namespace GarriDor.Enums
{
    /// <summary>
    /// Represents the standard number of data bits transmitted
    /// </summary>
    public enum DataBits
    {
        /// <summary>
        /// Values equal the actual number of data bits.
        /// </summary>
        Bits5 = 5,
        Bits6 = 6,
        Bits7 = 7,
        Bits8 = 8,
    }
}
