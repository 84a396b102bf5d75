/*
 * Graph hour choices; StartOfDay is zero, so an unset value selects it.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphHoursEnum
    {
        StartOfDay = 0,
        CustomHours = 1,
        EndOfDay = 2
    }
}
