/*
 * Alarm states numbered from 1, so the default zero matches no member.
 */
namespace Talvetix.IPS.Core
{
    public enum AlarmStatusEnum
    {
        CurrentError = 1,
        RuntimeError = 2,
        PriorError = 3,
        NoError = 4
    }
}
