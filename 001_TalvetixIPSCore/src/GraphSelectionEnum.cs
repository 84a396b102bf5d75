/*
 * Graph selection modes: Default, a whole series, or a single point.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphSelectionEnum
    {
        Default = 0,
        Series = 1,
        Point = 2
    }
}
