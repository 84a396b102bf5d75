/*
 * Stores per-beacon settings as string key/value rows; the unique BeaconSettingsKey over BeaconId
 * and Key allows each key only once per beacon.
 */
using SQLite.Net.Attributes;

namespace Talvetix.IPS.Core.Models.Data
{
    public class BeaconSetting
    {
        [PrimaryKey, AutoIncrement]
        public long BeaconSettingId { get; set; }
        [NotNull]
        [Indexed("BeaconSettingsKey", 1, true)]
        public int BeaconId { get; set; }
        [NotNull]
        [Indexed("BeaconSettingsKey", 2, true)]
        public string Key { get; set; }
        [NotNull]
        public string Value { get; set; }
    }
}
