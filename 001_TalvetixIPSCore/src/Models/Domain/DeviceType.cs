/*
 * Lookup record that gives a DeviceTypeEnum value a full and short name, with record timestamps.
 */
using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    public class DeviceType
    {
        public DeviceTypeEnum DeviceTypeId { get; set; }

        public string DeviceTypeName { get; set; }

        public string DeviceTypeShortName { get; set; }

        public DateTime CreateDateTime { get; set; }

        public DateTime UpdateDateTime { get; set; }
    }
}
