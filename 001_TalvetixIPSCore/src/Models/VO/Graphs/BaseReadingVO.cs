/*
 * Value objects for chart readings. The base holds the beacon id, the date and time as strings,
 * and Y-axis vibration and temperature with their upper thresholds. Each subclass adds the extra
 * measurements that one device kind reports.
 */
namespace Talvetix.IPS.Core.Models.VO.Graphs
{
    public class BaseReadingVO : BaseVO
    {
        public int BeaconId { get; set; }

        public string Date { get; set; }

        public string ReadingDateTime { get; set; }

        public double YAxisVibration { get; set; }

        public double YAxisVibrationThreshold { get; set; }

        public double Temperature { get; set; }

        public double HighTemperatureThreshold { get; set; }
    }

    /// <summary>
    /// Seal beacon readings add pressure with both bounds, and a low temperature threshold beside
    /// the inherited high one.
    /// </summary>
    public class SealBeaconReadingVO : BaseReadingVO
    {
        public double LowTemperatureThreshold { get; set; }

        public double Pressure { get; set; }

        public double LowPressureThreshold { get; set; }

        public double HighPressureThreshold { get; set; }
    }

    public class BeaconIIReadingVO : BaseReadingVO
    {
        public double XAxisVibration { get; set; }

        public double ZAxisVibration { get; set; }

        public double XAxisVibrationThreshold { get; set; }

        public double ZAxisVibrationThreshold { get; set; }
    }
}
