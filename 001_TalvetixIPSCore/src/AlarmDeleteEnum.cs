/*
 * Alarm deletion choices; SevenDays and ThirtyDays carry their day counts.
 */
namespace Talvetix.IPS.Core
{
    public enum AlarmDeleteEnum
    {
        All = 0,
        SevenDays = 7,
        ThirtyDays = 30
    }
}
