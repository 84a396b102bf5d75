/*
 * Stores one alarm event per row; the unique index BeaconAlarmKey over BeaconId, AlarmType,
 * AlarmValue and AlarmTime makes SQLite reject a row that matches an existing one in all four.
 */
using System;
using Talvetix.IPS.Core.Models.Data;
using SQLite.Net.Attributes;

namespace Talvetix.IPS.Core.Models.Data
{
    public class BeaconAlarm
    {
        [PrimaryKey, AutoIncrement]
        public int BeaconAlarmId { get; set; }
        [Indexed("BeaconAlarmKey", 1, true)]
        public int BeaconId { get; set; }
        [Indexed("BeaconAlarmKey", 2, true)]
        public AlarmTypeEnum AlarmType { get; set; }
        [Indexed("BeaconAlarmKey", 3, true)]
        public double AlarmValue { get; set; }
        [Indexed("BeaconAlarmKey", 4, true)]
        public DateTime AlarmTime { get; set; }
        [NotNull]
        public DateTime CreateDateTime { get; set; }
    }
}
