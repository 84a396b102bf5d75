/*
 * Maps beacon data payloads to SealBeacon, with all behaviour inherited from the generic base
 * mapper.
 */
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class BeaconDataPayloadToSealBeaconMapper : BeaconDataPayloadToBaseDeviceMapper<SealBeacon>
    {
		public BeaconDataPayloadToSealBeaconMapper()
		{
		}
    }
}
