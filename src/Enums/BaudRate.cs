namespace GarriDor.Enums
{
    /// <summary>
    /// Serial line speeds of the GPS receiver. Values equal the rate in bits per second.
    /// </summary>
    public enum BaudRate
    {
        Baud9600 = 9600,
        Baud38400 = 38400,
    }
}
