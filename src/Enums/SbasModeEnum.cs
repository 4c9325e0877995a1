/*
 * SBAS on/off switch; Disabled is 0, so a default value means disabled.
 */
namespace GarriDor.Enums
{
    public enum SbasModeEnum
    {
        Disabled,
        Enabled,
    }
}
