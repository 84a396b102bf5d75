/*
 * ExpressMapper mapper that sets a SealBeacon's snapshot BatteryStatus from a battery voltage
 * payload. When no beacon is supplied it creates one, and that constructor also creates the
 * snapshot being written. The status itself comes from the registered payload-to-BatteryStatusEnum
 * mapping. No other field changes.
 */
using ExpressMapper;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class BatteryVoltagePayloadToSealBeaconMapper : ICustomTypeMapper<BatteryVoltagePayload, SealBeacon>
    {
        public BatteryVoltagePayloadToSealBeaconMapper()
        {
        }

        public SealBeacon Map(IMappingContext<BatteryVoltagePayload, SealBeacon> context)
        {
            if (context.Destination == null)
            {
                context.Destination = new SealBeacon();
            }

            context.Destination.BeaconSnapshot.BatteryStatus = context.Source.Map<BatteryVoltagePayload, BatteryStatusEnum>();
            return context.Destination;
        }
    }
}
