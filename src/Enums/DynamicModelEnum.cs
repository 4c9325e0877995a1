/*
 * Dynamic model choices with explicit numeric values; 1 is skipped, so casting 1 yields no named
 * member.
 */
namespace GarriDor.Enums
{
    public enum DynamicModelEnum
    {
        Portable        = 0,
        Stationary      = 2,
        Pedestrian      = 3,
        Automotive      = 4,
        Sea             = 5,
        Airborne1G      = 6,
        Airborne2G      = 7,
        Airborne4G      = 8
    }
}
