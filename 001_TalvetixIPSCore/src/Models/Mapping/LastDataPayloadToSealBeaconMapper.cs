/*
 * Copies a last-data payload's latest values into a SealBeacon's snapshot, creating the beacon if
 * none is given. Runtime arrives in seconds and is stored as hours through FromSecondsToHours.
 * Temperature, pressure and presence values are copied unchanged.
 */
using ExpressMapper;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class LastDataPayloadToSealBeaconMapper : ICustomTypeMapper<LastDataPayload, SealBeacon>
    {
        public LastDataPayloadToSealBeaconMapper()
        {
        }

        public SealBeacon Map(IMappingContext<LastDataPayload, SealBeacon> context)
        {
			if (context.Destination == null)
			{
				context.Destination = new SealBeacon();
			}

			// A ListIndex of zero or below changes nothing, so the destination comes back exactly
			// as passed.
			if (context.Source.ListIndex > 0)
			{

				context.Destination.TamIndex = context.Source.ListIndex;

				context.Destination.BeaconSnapshot.RuntimeHours = context.Source.RuntimeValue.FromSecondsToHours();
				context.Destination.BeaconSnapshot.TemperatureData = context.Source.TemperatureData;
				// The conversion reads the destination's current VelocityType, so that must be set
				// before mapping to get the intended units, limited to the configured vibration
				// decimals.
				context.Destination.BeaconSnapshot.YAxisVibrationData = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength);
				context.Destination.BeaconSnapshot.PressureData = context.Source.PressureData;
				context.Destination.BeaconSnapshot.PresenceOfLiquidData = context.Source.PresenceOfLiquidData;

			}
            return context.Destination;
        }
    }
}
