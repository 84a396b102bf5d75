/*
 * Graph legend placement; zero is Default, and Bottom is the alternative.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphLegendPositionEnum
    {
        Default = 0,
        Bottom = 1
    }
}
