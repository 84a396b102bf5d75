/*
 * Trend time ranges: day, week, month, custom, or all readings.
 */
namespace Talvetix.IPS.Core
{
    public enum TimeframeEnum
    {
        Day,
        Week,
        Month,
        Custom,
        All
    }
}
