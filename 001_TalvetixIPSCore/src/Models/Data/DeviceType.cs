/*
 * Lookup row per device type, keyed by the DeviceTypeEnum value itself rather than an
 * autoincrement id, holding default, low and high values for temperature, vibration, pressure and
 * read interval.
 */
using System;
using Talvetix.IPS.Core.Models.Data;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.Data
{
    public class DeviceType
    {
        [PrimaryKey]
        public DeviceTypeEnum DeviceTypeId { get; set; }
        [NotNull]
        public string DeviceTypeName { get; set; }
        [NotNull]
        public string DeviceTypeShortName { get; set; }
        public double TemperatureDefaultValue { get; set; }
        public double TemperatureLowValue { get; set; }
        public double TemperatureHighValue { get; set; }
        public double VibrationDefaultValue { get; set; }
        public double VibrationLowValue { get; set; }
        public double VibrationHighValue { get; set; }
        public double PressureDefaultValue { get; set; }
        public double PressureLowValue { get; set; }
        public double PressureHighValue { get; set; }
        public int ReadIntervalDefaultValue { get; set; }
        public int ReadIntervalLowValue { get; set; }
        public int ReadIntervalHighValue { get; set; }
        [NotNull]
        public DateTime CreateDateTime { get; set; }
        [NotNull]
        public DateTime UpdateDateTime { get; set; }
        /// <summary>
        /// Matched through Beacon.DeviceTypeId; with CascadeOperation.All, SQLite-Net Extensions'
        /// cascading read, insert and delete calls on a device type also reach its beacons. The
        /// list is null until loaded or set, because the class has no constructor.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Beacon> Beacons { get; set; }
    }
}
