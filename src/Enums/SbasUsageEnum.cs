/*
 * Combinable SBAS usage bits; for example, RangingSource | IntegrityInfo equals 5.
 */
namespace GarriDor.Enums
{
    using System;

    [Flags]
    public enum SbasUsageEnum
    {
        RangingSource           = 1,
        DifferentialCorrection  = 2,
        IntegrityInfo           = 4,
    }
}
