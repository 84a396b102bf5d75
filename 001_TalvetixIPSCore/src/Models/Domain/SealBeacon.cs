namespace Talvetix.IPS.Core.Models.Domain
{
    /// <summary>
    /// A seal monitoring device. Its constructor always creates the snapshot that the mappers write
    /// to.
    /// </summary>
    public class SealBeacon : BaseDevice
    {
        public SealBeacon()
        {
			BeaconSnapshot = new SealBeaconSnapshot();
        }

        /// <summary>
        /// Y Axis Vibration threshold to trigger vibration alarm 
        /// </summary>
        public double YAxisThreshold { get; set; }

        /// <summary>
        /// Is Y Axis Vibration threshold alarm on or off.
        /// </summary>
        public bool YAxisThresholdEnabled { get; set; }

        /// <summary>
        /// High temperature threshold to trigger temperature alarm (Celcius)
        /// </summary>
        public double HighTemperatureThreshold { get; set; }

        /// <summary>
        /// Is High Temperature threshold alarm on or off.
        /// </summary>
        public bool HighTemperatureThresholdEnabled { get; set; }

        /// <summary>
        /// Low temperature threshold to trigger temperature alarm (Celcius)
        /// </summary>
        public double LowTemperatureThreshold { get; set; }

        /// <summary>
        /// Is Low Temperature threshold alarm on or off.
        /// </summary>
        public bool LowTemperatureThresholdEnabled { get; set; }

        /// <summary>
        /// High pressure threshold to trigger pressure alarm (Bar)
        /// </summary>
        public double HighPressureThreshold { get; set; }

        /// <summary>
        /// Is High pressure threshold alarm on or off.
        /// </summary>
        public bool HighPressureThresholdEnabled { get; set; }

        /// <summary>
        /// LOw pressure threshold to trigger pressure alarm (Bar)
        /// </summary>
        public double LowPressureThreshold { get; set; }

        /// <summary>
        /// Is Low pressure threshold alarm on or off.
        /// </summary>
        public bool LowPressureThresholdEnabled { get; set; }

        /// <summary>
        /// Is presence alarm on or off.
        /// </summary>
        public PresenceAlarmEnum PresenceAlarmFlag{ get; set; }

        /// <summary>
        /// Is presence alarm on or off.
        /// </summary>
        public bool PresenceAlarmEnabled { get; set; }

		/// <summary>
		/// The mappers write to this without a null check, so it must stay non-null.
		/// </summary>
		public SealBeaconSnapshot BeaconSnapshot { get; set; }

    }
}
