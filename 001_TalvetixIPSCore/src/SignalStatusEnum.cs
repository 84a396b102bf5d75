/*
 * Signal strength in steps of twenty up to 100; None is 0.
 */
namespace Talvetix.IPS.Core
{
    public enum SignalStatusEnum
    {
        None = 0,
        Hundred = 100,
        Eighty = 80,
        Sixty = 60,
        Forty = 40,
        Twenty = 20
    }
}
