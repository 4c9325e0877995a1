/*
 * Fix mode options, numbered implicitly from 0 in the order Only2D, Only3D, Auto2D3D.
 */
namespace GarriDor.Enums
{
    public enum FixModeEnum
    {
        Only2D,
        Only3D,
        Auto2D3D,
    }
}
