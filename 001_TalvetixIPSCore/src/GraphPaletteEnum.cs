/*
 * Graph palettes: Default at zero plus three numbered trend palettes.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphPaletteEnum
    {
        Default = 0,
        TrendOne = 1,
        TrendTwo = 2,
        TrendThree = 3
    }
}
