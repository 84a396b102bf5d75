/*
 * Filters for the device list summary, with FilterAll at zero.
 */
namespace Talvetix.IPS.Core
{
    public enum DeviceListSummaryFilterEnum
    {
        FilterAll = 0,
        FilterAlarms = 1,
        FilterInRange = 2,
        FilterUnpaired = 3
    }
}
