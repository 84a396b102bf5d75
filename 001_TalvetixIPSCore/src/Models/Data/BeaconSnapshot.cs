/*
 * Holds one beacon's summary state. For temperature, each vibration axis and pressure it keeps a
 * minimum, maximum, average, current data value, alarm value and alarm time; it also keeps
 * presence-of-liquid figures, battery status, runtime hours and alarm status. A Beacon points at
 * its snapshot through Beacon.BeaconSnapshotId, and the snapshot carries no key back to its
 * beacon.
 */
using SQLite.Net.Attributes;
using System;
using Talvetix.IPS.Core.Models.Data;

namespace Talvetix.IPS.Core.Models.Data
{
    public class BeaconSnapshot
    {
        [PrimaryKey, AutoIncrement]
        public int BeaconSnapshotId { get; set; }
        public double TemperatureMinimum { get; set; }
        public double TemperatureMaximum { get; set; }
        public double TemperatureAverage { get; set; }
        /// <summary>
        /// Temperature data and alarm data are ints, as BeaconReading.Temperature is, while the
        /// temperature minimum, maximum and average are doubles.
        /// </summary>
        public int TemperatureData { get; set; }
        public int TemperatureAlarmData { get; set; }
        /// <summary>
        /// Alarm times are longs, the same type as BeaconReading.ReadingTimestamp, not DateTime.
        /// </summary>
        public long TemperatureAlarmTime { get; set; }
        public double XAxisVibrationMinimum { get; set; }
        public double XAxisVibrationMaximum { get; set; }
        public double XAxisVibrationAverage { get; set; }
        public double XAxisVibrationData { get; set; }
        public double XAxisVibrationAlarmData { get; set; }
        public long XAxisVibrationAlarmTime { get; set; }
        public double YAxisVibrationMinimum { get; set; }
        public double YAxisVibrationMaximum { get; set; }
        public double YAxisVibrationAverage { get; set; }
        public double YAxisVibrationData { get; set; }
        public double YAxisVibrationAlarmData { get; set; }
        public long YAxisVibrationAlarmTime { get; set; }
        public double ZAxisVibrationMinimum { get; set; }
        public double ZAxisVibrationMaximum { get; set; }
        public double ZAxisVibrationAverage { get; set; }
        public double ZAxisVibrationData { get; set; }
        public double ZAxisVibrationAlarmData { get; set; }
        public long ZAxisVibrationAlarmTime { get; set; }
        public double PressureMinimum { get; set; }
        public double PressureMaximum { get; set; }
        public double PressureAverage { get; set; }
        public double PressureData { get; set; }
        public double PressureAlarmData { get; set; }
        public long PressureAlarmTime { get; set; }
        /// <summary>
        /// Presence of liquid uses ints and a 90-day min and max in place of the minimum, maximum
        /// and average kept for the other measures.
        /// </summary>
        public int PresenceOfLiquid90DayMin { get; set; }
        public int PresenceOfLiquid90DayMax { get; set; }
        public int PresenceOfLiquidData { get; set; }
        public int PresenceOfLiquidAlarmData { get; set; }
        public long PresenceOfLiquidAlarmTime { get; set; }
        public BatteryStatusEnum BatteryStatus { get; set; }
        public int RuntimeHours { get; set; }
        public AlarmStatusEnum AlarmStatus { get; set; }
        /// <summary>
        /// Only these two stamps are DateTime values.
        /// </summary>
        [NotNull]
        public DateTime CreateDateTime { get; set; }
        [NotNull]
        public DateTime UpdateDateTime { get; set; }
    }
}
