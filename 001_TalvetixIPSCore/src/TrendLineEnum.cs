/*
 * Trend series: three axes, temperature or pressure, numbered 0 to 4.
 */
namespace Talvetix.IPS.Core
{
    public enum TrendLineEnum
    {
        XAxis = 0,
        YAxis = 1,
        ZAxis = 2,
        Temperature = 3,
        Pressure = 4
    }
}
