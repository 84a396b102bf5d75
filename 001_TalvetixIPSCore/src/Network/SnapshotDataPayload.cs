/*
 * Holds the decoded snapshot record as plain properties with no logic. Signal types follow the
 * same widths as LastDataPayload: temperature as signed Int16, vibration as a byte, and pressure
 * and liquid presence as UInt16. Alarm times are UInt32.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class SnapshotDataPayload : DataMessage
    {
        public UInt32 BeaconSerialNumber { get; set; }


        /// <summary>
        /// Each alarm value is paired with an UInt32 time, and this pairing repeats for
        /// temperature, the X and Z axes, pressure and liquid presence.
        /// </summary>
        public byte YAxisVibrationAlarmData { get; set; }

        public UInt32 YAxisVibrationAlarmTime { get; set; }

        public Int16 TemperatureAlarmData { get; set; }
        public UInt32 TemperatureAlarmTime { get; set; }

        public byte RedLedStatus { get; set; }
        public byte YellowLedStatus { get; set; }
        public byte GreenLedStatus { get; set; }

        /// <summary>
        /// The 90-day average, minimum and maximum groups share one width per signal, matching the
        /// alarm values.
        /// </summary>
        public Int16 Temperature90DayAvg { get; set; }
        public byte YAxisVibration90DayAvg { get; set; }
        public byte BatteryVoltage90DayAvg { get; set; }
        public Int16 Temperature90DayMin { get; set; }
        public byte YAxisVibration90DayMin { get; set; }
        public byte BatteryVoltage90DayMin { get; set; }
        public Int16 Temperature90DayMax { get; set; }
        public byte YAxisVibration90DayMax { get; set; }
        public byte BatteryVoltage90DayMax { get; set; }

        public byte XAxisVibrationAlarmData { get; set; }
        public UInt32 XAxisVibrationAlarmTime { get; set; }
        public byte ZAxisVibrationAlarmData { get; set; }
        public UInt32 ZAxisVibrationAlarmTime { get; set; }
        /// <summary>
        /// The two thresholds are both UInt16.
        /// </summary>
        public UInt16 RuntimeThreshold { get; set; }
        public UInt16 RuntimeVibrationAlarmThreshold { get; set; }


        public byte XAxisVibration90DayAvg { get; set; }
        public byte ZAxisVibration90DayAvg { get; set; }
        public byte XAxisVibration90DayMin { get; set; }
        public byte ZAxisVibration90DayMin { get; set; }
        public byte XAxisVibration90DayMax { get; set; }
        public byte ZAxisVibration90DayMax { get; set; }


        // FL-54
        public UInt16 PressureAlarmData { get; set; }
        public UInt32 PressureAlarmTime { get; set; }
        public UInt16 PresenceOfLiquidAlarmData { get; set; }
        public UInt32 PresenceOfLiquidAlarmTime { get; set; }
        public UInt16 Pressure90DayAvg { get; set; }
        public UInt16 Pressure90DayMin { get; set; }
        public UInt16 PresenceOfLiquid90DayMin { get; set; }
        public UInt16 Pressure90DayMax { get; set; }
        public UInt16 PresenceOfLiquid90DayMax { get; set; }

        // FL-45
        public Char[] AssetTagInfo { get; set; }
    }
}
