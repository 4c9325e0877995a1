/*
 * Allowed SBAS channel counts; each member's value equals the count it names, 0 to 3.
 */
namespace GarriDor.Enums
{
    public enum SbasTrackingChannelsEnum
    {    
        Zero = 0,
        One,
        Two,
        Three,
    }
}
