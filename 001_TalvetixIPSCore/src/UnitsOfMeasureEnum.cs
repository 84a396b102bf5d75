/*
 * Display unit system: US, the zero default, or Metric.
 */
namespace Talvetix.IPS.Core
{
    public enum UnitsOfMeasureEnum
    {
        US = 0,
        Metric = 1
    }
}
