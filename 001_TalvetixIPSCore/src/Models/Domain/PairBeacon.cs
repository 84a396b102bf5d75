/*
 * Device record with a pairing code, which PairBeaconValidator requires non-empty.
 */
namespace Talvetix.IPS.Core.Models.Domain
{
    public class PairBeacon : BaseDevice
    {
        public string PairingCode { get; set; }
    }
}
