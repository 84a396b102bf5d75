/*
 * Flattens one device list entry into Tam and beacon ids and names, radio id, battery, signal and
 * alarm status, device type, a paired flag and the last reading time.
 */
using Talvetix.IPS.Core.Models.Data;
using System;

namespace Talvetix.IPS.Core.Models.VO
{
    public class DeviceSummaryVO : BaseVO
    {
        public int TamId { get; set; }
        public String TamName
        {
            get; set;
        }
        public int BeaconId { get; set; }
        public string TagName { get; set; }
		public string ShortName { get; set; }
        public String RadioId
        {
            get; set;
        }
        public BatteryStatusEnum BatteryStatus { get; set; }
        public SignalStatusEnum SignalStatus { get; set; } 
        public AlarmStatusEnum AlarmStatus { get; set; }
        public DeviceTypeEnum DeviceTypeId { get; set; }
        public bool Paired { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue unless set.
        /// </summary>
        public DateTime LastReading { get; set; }
    }
}
