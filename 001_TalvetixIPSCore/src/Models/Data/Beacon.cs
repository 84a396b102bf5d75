/*
 * Defines the SQLite-Net row for one beacon: a tag name, identity strings, read and averaging
 * settings, and per-measurement alarm thresholds, each paired with an enable flag. SQLite-Net
 * Extensions attributes link it to one DeviceType through DeviceTypeId, to any number of Tam rows
 * through BeaconTamPairing, and to one BeaconSnapshot through BeaconSnapshotId. CreateBeacon is a
 * factory that returns a new, unsaved beacon filled with defaults, and it picks the threshold set
 * by device type.
 */
using System;
using System.Collections.Generic;
using Talvetix.IPS.Core.Models.Data;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace Talvetix.IPS.Core.Models.Data
{
    public class Beacon
    {
        /// <summary>
        /// Tams starts as an empty list so a new beacon can take pairings before any relationship
        /// is loaded or saved.
        /// </summary>
        public Beacon()
        {
            Tams = new List<Tam>();
        }

        [PrimaryKey, AutoIncrement]
        public int BeaconId { get; set; }
        /// <summary>
        /// The column is NOT NULL, so a beacon without a tag name can't be inserted; CreateBeacon
        /// always sets one.
        /// </summary>
        [NotNull]
        public string TagName { get; set; }
        public string SerialNumber { get; set; }
        public string Firmware { get; set; }
        public TimeSpan ClockTimeDifference { get; set; }
        /// <summary>
        /// Foreign key into DeviceType, whose primary key is this same enum, so the stored number
        /// is the enum's value.
        /// </summary>
        [Indexed,NotNull,ForeignKey(typeof(DeviceType))]
        public DeviceTypeEnum DeviceTypeId { get; set; }
        /// <summary>
        /// The one-to-one below cascades inserts, so inserting the beacon with its children also
        /// inserts a BeaconSnapshot if one is set; CreateBeacon leaves BeaconSnapshot null.
        /// </summary>
        [Indexed,ForeignKey(typeof(BeaconSnapshot))]
        public int BeaconSnapshotId { get; set; }
        /// <summary>
        /// Each threshold has its own enable flag, and a value is kept even when its flag is false,
        /// as with the low temperature of 0 that CreateBeacon stores disabled for non-BeaconII
        /// types.
        /// </summary>
        public double XAxisThreshold { get; set; }
        public bool XAxisThresholdEnabled { get; set; }
        public double YAxisThreshold { get; set; }
        public bool YAxisThresholdEnabled { get; set; }
        public double ZAxisThreshold { get; set; }
        public bool ZAxisThresholdEnabled { get; set; }
        public double HighTemperatureThreshold { get; set; }
        public bool HighTemperatureThresholdEnabled { get; set; }
        public double LowTemperatureThreshold { get; set; }
        public bool LowTemperatureThresholdEnabled { get; set; }
        public double HighPressureThreshold { get; set; }
        public bool HighPressureThresholdEnabled { get; set; }
        public double LowPressureThreshold { get; set; }
        public bool LowPressureThresholdEnabled { get; set; }
        public PresenceAlarmEnum PresenceAlarmFlag { get; set; }
        public bool PresenceAlarmEnabled { get; set; }
        public int RuntimeThreshold { get; set; }
        public bool RuntimeThresholdEnabled { get; set; }
        public int ReadLogInterval { get; set; }
        public double RuntimeVibrationThreshold { get;  set; }
        public int ReadingsPerAverage { get; set; }
        public VelocityTypeEnum VelocityType { get; set; }
        public int AlarmResetInterval { get; set; }
        public MeasurementMethodEnum MeasurementMethod { get; set; }
        /// <summary>
        /// CreateBeacon does not set TamIndex, DataTriggerType or FFTInterval, so they stay 0.
        /// </summary>
        public int TamIndex { get; set; }
        public int DataTriggerType { get; set; }
        public int FFTInterval { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset stamp is DateTime.MinValue rather than null.
        /// </summary>
        [NotNull]
        public DateTime CreateDateTime { get; set; }
        [NotNull]
        public DateTime UpdateDateTime { get; set; }

        [ManyToOne]
        public DeviceType DeviceType { get; set; }
        [ManyToMany(typeof(BeaconTamPairing))]
        public List<Tam> Tams { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.CascadeInsert)]
        public BeaconSnapshot BeaconSnapshot { get; set; }
        /// <summary>
        /// Ignore keeps this property out of the table, so a value set here is lost when the beacon
        /// is read back.
        /// </summary>
        [Ignore]
        public UnitsOfMeasureEnum UnitOfMeasure { get; set; }

        /// <summary>
        /// Sets fixed identity strings and the app-configured read, averaging and alarm-reset
        /// defaults. BeaconII gets all three vibration axes, both temperature limits and runtime
        /// enabled, with pressure and presence left off. Any other type gets only the Y axis, high
        /// temperature, high pressure and presence of liquid enabled; low temperature and low
        /// pressure are stored but disabled, and X and Z stay 0 and off.
        /// </summary>
        public static Beacon CreateBeacon(DeviceTypeEnum deviceTypeId)
        {
            // Reading DateTime.Now (local time) once makes CreateDateTime and UpdateDateTime
            // equal.
            var dateTime = DateTime.Now;

            Beacon returnBeacon = new Beacon
            {
                DeviceTypeId = deviceTypeId,
                SerialNumber = "Default",
                Firmware = "2010",
                TagName = "DEFAULT",
                ReadLogInterval = AppConfiguration.DeviceDefaults.DefaultReadInterval,
                ReadingsPerAverage = AppConfiguration.DeviceDefaults.DefaultReadingsPerAverage,
                VelocityType = VelocityTypeEnum.Velocity,
                AlarmResetInterval = AppConfiguration.DeviceDefaults.DefaultAlarmResetInterval,
                MeasurementMethod = MeasurementMethodEnum.Peak,
                CreateDateTime = dateTime,
                UpdateDateTime = dateTime
            };

            if (deviceTypeId == DeviceTypeEnum.BeaconII)
            {
                returnBeacon.XAxisThreshold = AppConfiguration.DeviceDefaults.DefaultVibration;
                returnBeacon.XAxisThresholdEnabled = true;
                returnBeacon.YAxisThreshold = AppConfiguration.DeviceDefaults.DefaultVibration;
                returnBeacon.YAxisThresholdEnabled = true;
                returnBeacon.ZAxisThreshold = AppConfiguration.DeviceDefaults.DefaultVibration;
                returnBeacon.ZAxisThresholdEnabled = true;
                returnBeacon.LowTemperatureThreshold = 0;
                returnBeacon.LowTemperatureThresholdEnabled = true;
                returnBeacon.HighTemperatureThreshold = 200;
                returnBeacon.HighTemperatureThresholdEnabled = true;
                returnBeacon.RuntimeThreshold = AppConfiguration.DeviceDefaults.DefaultRuntime;
                returnBeacon.RuntimeThresholdEnabled = true;
                returnBeacon.RuntimeVibrationThreshold = AppConfiguration.DeviceDefaults.DefaultRuntimeVibrationVelocity;
            }
            else
            {
                returnBeacon.YAxisThreshold = AppConfiguration.DeviceDefaults.DefaultVibration;
                returnBeacon.YAxisThresholdEnabled = true;
                returnBeacon.LowTemperatureThreshold = 0;
                returnBeacon.LowTemperatureThresholdEnabled = false;
                returnBeacon.HighTemperatureThreshold = 200;
                returnBeacon.HighTemperatureThresholdEnabled = true;
                returnBeacon.LowPressureThreshold = 0;
                returnBeacon.LowPressureThresholdEnabled = false;
                returnBeacon.HighPressureThreshold = 500;
                returnBeacon.HighPressureThresholdEnabled = true;
                returnBeacon.PresenceAlarmFlag = PresenceAlarmEnum.PresenceOfLiquid;
                returnBeacon.PresenceAlarmEnabled = true;
            }
            return returnBeacon;
        }
    }
}
