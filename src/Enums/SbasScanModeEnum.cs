/*
 * SBAS scan choices numbered implicitly from 0, with Auto as the default value.
 */
namespace GarriDor.Enums
{
    public enum SbasScanModeEnum
    {
        Auto,
        WAAS,
        EGNOS,
        MSAS,
        GAGAN,
        Other,
    }
}
