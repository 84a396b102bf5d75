/*
 * Holds one measurement sample from a beacon: three vibration axes, presence, pressure,
 * temperature, battery and runtime.
 */
using SQLite.Net.Attributes;
using System;
using Talvetix.IPS.Core.Models.Data;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.Models.Data
{
    public class BeaconReading
    {
        [PrimaryKey, AutoIncrement]
        public long BeaconReadingId { get; set; }
        /// <summary>
        /// BeaconReadingKey is unique over BeaconId and ReadingTimestamp, so a beacon can store
        /// only one reading per timestamp, and a second insert with the same pair fails.
        /// </summary>
        [Indexed("BeaconReadingKey", 1, true)]
        public int BeaconId { get; set; }
        [Indexed("BeaconReadingKey", 2, true)]
        public long ReadingTimestamp { get; set; }
        public double XAxisVibration { get; set; }
        public double YAxisVibration { get; set; }
        public double ZAxisVibration { get; set; }
        public int PresenceDetected { get; set; }
        public double Pressure { get; set; }
        public int Temperature { get; set; }
        public double Battery { get; set; }
        public int Runtime { get; set; }
        [NotNull]
        public DateTime CreateDateTime { get; set; }
        [NotNull]
        public DateTime UpdateDateTime { get; set; }

    }
}
