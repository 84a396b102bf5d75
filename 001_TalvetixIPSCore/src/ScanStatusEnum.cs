/*
 * Two-state scan control: Stop, the zero default, or Start.
 */
namespace Talvetix.IPS.Core
{
    public enum ScanStatusEnum
    {
        Stop = 0,
        Start = 1
    }
}
