/*
 * Maps beacon data payloads to BeaconII, with all behaviour inherited from the generic base
 * mapper.
 */
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class BeaconDataPayloadToBeaconIIMapper : BeaconDataPayloadToBaseDeviceMapper<BeaconII>
    {
		public BeaconDataPayloadToBeaconIIMapper()
		{
		}
    }
}
