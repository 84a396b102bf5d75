/*
 * Binds the generic clock-offset mapper to SealBeacon as a concrete, non-generic type.
 */
using ExpressMapper;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class ClockDataPayloadToSealBeaconMapper : ClockDataPayloadToBaseDeviceMapper<SealBeacon>
    {
        public ClockDataPayloadToSealBeaconMapper()
        {
        }
    }
}
