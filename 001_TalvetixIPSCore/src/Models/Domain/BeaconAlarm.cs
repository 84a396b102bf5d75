/*
 * One alarm raised by a beacon: its kind, its value and its time, linked through BeaconId.
 */
using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    public class BeaconAlarm
    {
        public int BeaconAlarmId { get; set; }

        public int BeaconId { get; set; }

        public AlarmTypeEnum AlarmType { get; set; }

        public double AlarmValue { get; set; }

        public DateTime AlarmTime { get; set; }

        public DateTime CreateDateTime { get; set; }
    }
}
