/*
 * Join rows for the Beacon–Tam many-to-many link; no unique key stops a pair from being stored
 * twice.
 */
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace Talvetix.IPS.Core.Models.Data
{
    public class BeaconTamPairing
    {
        [ForeignKey(typeof(Beacon)), NotNull, Indexed]
        public int BeaconId { get; set; }
        [ForeignKey(typeof(Tam)), NotNull, Indexed]
        public int TamId { get; set; }
    }
}
