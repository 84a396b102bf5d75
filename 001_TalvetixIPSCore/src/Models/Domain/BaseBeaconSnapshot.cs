/*
 * Abstract snapshot of one beacon's temperature and Y-axis vibration history: minimum, maximum,
 * average, latest and alarm values, plus battery, runtime and alarm state. The snapshot mappers
 * fill the statistics, last-data mapping fills the latest values, and battery mapping fills
 * BatteryStatus.
 */
using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    public abstract class BaseBeaconSnapshot
    {
        public int BeaconSnapshotId { get; set; }

        public int TemperatureMinimum { get; set; }

        public int TemperatureMaximum { get; set; }

        public int TemperatureAverage { get; set; }

        public int TemperatureData { get; set; }

        public int TemperatureAlarmData { get; set; }

        /// <summary>
        /// Alarm times stay as the raw long from the payload and are not turned into DateTime; the
        /// vibration alarm times follow the same rule.
        /// </summary>
        public long TemperatureAlarmTime { get; set; }

        public double YAxisVibrationMinimum { get; set; }

        public double YAxisVibrationMaximum { get; set; }

        public double YAxisVibrationAverage { get; set; }

        public double YAxisVibrationData { get; set; }

        public double YAxisVibrationAlarmData { get; set; }

        public long YAxisVibrationAlarmTime { get; set; }

        /// <summary>
        /// Batteries status 
        /// </summary>
        public BatteryStatusEnum BatteryStatus { get; set; }

        /// <summary>
        /// Hours of operation (max value 65535 – 2Bytes)
        /// </summary>
        public int RuntimeHours { get; set; }
        /// <summary>
        /// Set by the snapshot mappers from the red, yellow and green LED statuses combined into
        /// one value.
        /// </summary>
        public AlarmStatusEnum AlarmStatus { get; set; }

        public DateTime CreateDateTime { get; set; }

        public DateTime UpdateDateTime { get; set; }
    }
}
