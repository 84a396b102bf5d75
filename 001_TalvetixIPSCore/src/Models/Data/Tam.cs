/*
 * Stores one Tam row: serial number, radio id, MAC address, an IsCurrent flag, signal status and
 * device type.
 */
using Talvetix.IPS.Core.Models.Data;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.Data
{
    public class Tam
    {
        [PrimaryKey, AutoIncrement]
        public int TamId { get; set; }
        public string SerialNumber { get; set; }
        public string RadioId { get; set; }
        public string MACAddress { get; set; }
        public bool IsCurrent { get; set; }
        public SignalStatusEnum SignalStatus { get; set; }
        /// <summary>
        /// Unlike Beacon.DeviceTypeId, this enum has no ForeignKey attribute.
        /// </summary>
        public DeviceTypeEnum DeviceType { get; set; }
        [NotNull]
        public DateTime CreateDateTime { get; set; }
        [NotNull]
        public DateTime UpdateDateTime { get; set; }
        /// <summary>
        /// This list has no initializer, unlike Beacon.Tams, so it is null until loaded or set.
        /// </summary>
        [ManyToMany(typeof(BeaconTamPairing))]
        public List<Beacon> Beacons { get; set; }
    }
}
