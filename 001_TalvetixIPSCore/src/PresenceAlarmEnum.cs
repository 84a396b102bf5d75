/*
 * Presence alarm kinds; None is -1, so the default zero means PresenceOfLiquid.
 */
namespace Talvetix.IPS.Core
{
    public enum PresenceAlarmEnum
    {
        None = -1,
        PresenceOfLiquid = 0,
        PresenceOfGas = 1
    }
}
