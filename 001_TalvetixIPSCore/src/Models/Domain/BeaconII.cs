namespace Talvetix.IPS.Core.Models.Domain
{
    /// <summary>
    /// A device with three vibration axes. Its constructor always creates a snapshot, so the
    /// mappers can write to it straight away.
    /// </summary>
    public class BeaconII : BaseDevice
    {
        public BeaconII()
        {
            BeaconSnapshot = new BeaconIISnapshot();
        }
        /// <summary>
        /// X Axis Vibration threshold to trigger vibration alarm
        /// </summary>
        public double XAxisThreshold { get; set; }

        /// <summary>
        /// Is X Axis Vibration threshold alarm on or off.
        /// </summary>
        public bool XAxisThresholdEnabled { get; set; }

        /// <summary>
        /// Y Axis Vibration threshold to trigger vibration alarm
        /// </summary>
        public double YAxisThreshold { get; set; }

        /// <summary>
        /// Is Y Axis Vibration threshold alarm on or off.
        /// </summary>
        public bool YAxisThresholdEnabled { get; set; }

        /// <summary>
        /// Z Axis Vibration threshold to trigger vibration alarm
        /// </summary>
        public double ZAxisThreshold { get; set; }

        /// <summary>
        /// Is Z Axis Vibration threshold alarm on or off.
        /// </summary>
        public bool ZAxisThresholdEnabled { get; set; }

        /// <summary>
        /// High temperature threshold to trigger temperature alarm (Celcius)
        /// </summary>
        public double HighTemperatureThreshold { get; set; }

        /// <summary>
        /// Is High Temperature threshold alarm on or off.
        /// </summary>
        public bool HighTemperatureThresholdEnabled { get; set; }

        /// <summary>
        /// The runtime threshold to reset the Y Axis vibration alarm for runtime alarm (in hours)
        /// </summary>
        public int RuntimeThreshold { get; set; }

        /// <summary>
        /// Is Runtime alarm on or off.
        /// </summary>
        public bool RuntimeThresholdEnabled { get; set; }

        /// <summary>
        /// The runtime vibration threshold to trigger the Y Axis vibration alarm for runtime alarm.
        /// </summary>
        public double RuntimeVibrationThreshold { get; set; }
			
		/// <summary>
		/// The mappers write to this without a null check, so assigning null here makes them throw.
		/// </summary>
		public BeaconIISnapshot BeaconSnapshot { get; set; }
    }
}
