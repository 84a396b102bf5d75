/*
 * Holds a device's configuration as read from it or written to it. Both BeaconII and SealBeacon
 * use the first group of fields. Each commented group is read and written only for its named
 * device type, and those fields stay 0 for the other type.
 */
namespace Talvetix.IPS.Core.Network
{
    public class ConfigDataPayload : DataMessage
    {
        public ushort YAxisVibrationEnabled { get; set; }
        public ushort YAxisVibrationAlarmThreshold { get; set; }
        public ushort TemperatureEnabled { get; set; }
        public ushort LedAlarmResetHour { get; set; }
        public ushort ReadRateInterval { get; set; }
        public ushort DataAveraging { get; set; }
        public ushort DataLoggingInterval { get; set; }
        public ushort DataTriggerType { get; set; }
        public ushort FFTInterval { get; set; }
        /// <summary>
        /// Only the first 8 characters travel, because the wire field puts one character in each
        /// odd byte of 16.
        /// </summary>
        public char[] AssetTagInfo { get; set; }

        //Beacon2-only parameters
        public ushort XAxisVibrationEnabled { get; set; }
        public ushort XAxisVibrationAlarmThreshold { get; set; }
        public ushort ZAxisVibrationEnabled { get; set; }
        public ushort ZAxisVibrationAlarmThreshold { get; set; }
        public ushort TemperatureAlarmThreshold { get; set; }
        public ushort RuntimeVibrationAlarmThreshold { get; set; }
        public ushort RuntimeThreshold { get; set; }
        public ushort RuntimeThresholdEnabled { get; set; }

        //SealBeacon-only parameters
        public ushort PressureAlarmEnabled { get; set; }
        public ushort PressureLowAlarmThreshold { get; set; }
        public ushort PressureHighAlarmThreshold { get; set; }
        public ushort PresenceOfLiquidAlarmEnabled { get; set; }
        public ushort PresenceOfLiquidLowAlarmThreshold { get; set; }
        public ushort PresenceOfLiquidHighAlarmThreshold { get; set; }
        /// <summary>
        /// These are stored as uint but sent as floats; reading truncates, so 12.7 on the wire
        /// becomes 12.
        /// </summary>
        public uint TemperatureLowAlarmThreshold { get; set; }
        public uint TemperatureHighAlarmThreshold { get; set; }
    }
}
