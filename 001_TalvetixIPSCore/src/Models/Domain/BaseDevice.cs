using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    /// <summary>
    /// Settings and identity shared by every device kind. The mappers read VelocityType from it and
    /// write ClockTimeDifference and TamIndex.
    /// </summary>
    public abstract class BaseDevice
    {
        /// <summary>
        /// The identifier unique to the Beacon (ex. 1)
        /// </summary>
        public int BeaconId { get; set; }

        /// <summary>
        /// The description of the Beacon (ex. Exciter Motor)
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// The unique serial number for the Beacon (ex. R3)
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The firmware version used to operate this Beacon (ex. 1.0)
        /// </summary>
        public string Firmware { get; set; }

        /// <summary>
        /// Time interval to log readings (in seconds).
        /// </summary>
        public int ReadLogInterval { get; set; }

        /// <summary>
        /// Number of readings to average for vibration and temperature.
        /// </summary>
        public int ReadingsPerAverage { get; set; }

        /// <summary>
        /// The vibration velocity units (MM or IPS)
        /// </summary>
        public VelocityTypeEnum VelocityType { get; set; }

        /// <summary>
        /// Reset time used for alarms (in seconds).
        /// </summary>
        public int AlarmResetInterval { get; set; }

        /// <summary>
        /// Type of Beacon measurment method (5 Minute, Continuous, Vibration)
        /// </summary>
        public MeasurementMethodEnum MeasurementMethod { get; set; }

        /// <summary>
        /// Clock time difference between the device and the tablet.
        /// </summary>
        public TimeSpan ClockTimeDifference { get; set; }

        /// <summary>
        /// Reference to the TAM to which this device is paired with
        /// </summary>
        public Tam Tam { get; set; }

        /// <summary>
        /// TamIndex to save data, it will be 0 if it wasn't used 
        /// </summary>
        public int TamIndex { get; set; }

        /// <summary>
        /// Reference to the device type
        /// </summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>
        /// The vibration threshold for a runtime alarm
        /// </summary>
        public int DataTriggerType { get; set; }

        /// <summary>
        /// Time interval to execute FFT (in seconds).
        /// </summary>
        public int FFTInterval { get; set; }

        /// <summary>
        /// The Beacon record creation date/time
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// The Beacon record update date/time
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// This is separate from VelocityType. No mapper shown reads it.
        /// </summary>
        public UnitsOfMeasureEnum UnitOfMeasure { get; set; }
    }
}
