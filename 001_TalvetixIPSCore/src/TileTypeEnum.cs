/*
 * Tile layouts, numbered implicitly from zero, so Axis is the default.
 */
namespace Talvetix.IPS.Core
{
    public enum TileTypeEnum
    {
        Axis,
        Simple,
        SimpleData,
        SimpleText
    }

}
