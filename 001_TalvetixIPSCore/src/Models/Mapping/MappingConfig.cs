/*
 * Builds ExpressMapper's global mapping configuration in one pass: it clears earlier
 * registrations, registers the maps, then compiles them. The maps cover data objects to domain
 * objects, the two beacon domain types back to the data Beacon, same-type copies, and custom
 * mappers that turn network payloads into domain objects and back. The data Beacon, BeaconReading
 * and BeaconSnapshot are each registered against both the BeaconII and SealBeacon families, so the
 * destination type a caller asks for decides which model is produced. Map calls for these pairs
 * rely on this method having run first.
 */
using ExpressMapper;

using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public static class MappingConfig
    {
        /// <summary>
        /// Registers the ExpressMapper mappings between the data, domain and payload objects.
        /// </summary>
        public static void Register()
        {
			// Clearing first means each call starts from an empty configuration; any map
			// registered before this call is discarded and must be registered again.
			Mapper.Reset();

            // -------------------------------------------
            // DATA OBJECT -> DOMAIN OBJECT
            // -------------------------------------------
            Mapper.Register<Models.Data.Tam, Models.Domain.Tam>();
            Mapper.Register<Models.Data.DeviceType, Models.Domain.DeviceType>();

            // BEACON
            Mapper.Register<Beacon, BeaconII>();
            Mapper.Register<Beacon, SealBeacon>();
            
            // READINGS
            Mapper.Register<BeaconReading, BeaconIIReading>()
                .Member(dest => dest.ReadingDateTime, src => src.ReadingTimestamp.FromUnixTime());
            Mapper.Register<BeaconReading, SealBeaconReading>()
                .Member(dest => dest.ReadingDateTime, src => src.ReadingTimestamp.FromUnixTime());

            // SNAPSHOTS
            Mapper.Register<BeaconSnapshot, BeaconIISnapshot>();
            Mapper.Register<BeaconSnapshot, SealBeaconSnapshot>();

            Mapper.Register<Models.Data.BeaconAlarm, Domain.BeaconAlarm>();

            // -------------------------------------------
            // DOMAIN OBJECT -> DATA OBJECT
            // -------------------------------------------
            Mapper.Register<Models.Domain.BeaconII, Models.Data.Beacon>()
                .Member(dest => dest.DeviceTypeId, src => src.DeviceType.DeviceTypeId);
            Mapper.Register<Models.Domain.SealBeacon, Models.Data.Beacon>()
                .Member(dest => dest.DeviceTypeId, src => src.DeviceType.DeviceTypeId);

            // -------------------------------------------
            // DATA OBJECT -> DATA OBJECT
            // -------------------------------------------
            Mapper.Register<Models.Data.Tam, Models.Data.Tam>();
            Mapper.Register<Models.Data.DeviceType, Models.Data.DeviceType>();
            Mapper.Register<Beacon, Beacon>();
            Mapper.Register<BeaconSnapshot, BeaconSnapshot>();
            Mapper.Register<Models.Domain.BeaconII, Models.Domain.BeaconII>();
            Mapper.Register<Models.Domain.SealBeacon, Models.Domain.SealBeacon>();

            // -------------------------------------------
            // DATA TRANSFER OBJECT -> DOMAIN OBJECT
            // -------------------------------------------

            Mapper.RegisterCustom<BatteryVoltagePayload, BatteryStatusEnum>(src => src.ToDomain());
            Mapper.RegisterCustom<ClockDataPayload, System.TimeSpan>(src => src.ToDomain());

            // these payloads are shared between both beacon types but are processed differently
            Mapper.RegisterCustom<BatteryVoltagePayload, Models.Domain.BeaconII, BatteryVoltagePayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<BatteryVoltagePayload, Models.Domain.SealBeacon, BatteryVoltagePayloadToSealBeaconMapper>();
            Mapper.RegisterCustom<LastDataPayload, Models.Domain.BeaconII, LastDataPayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<LastDataPayload, Models.Domain.SealBeacon, LastDataPayloadToSealBeaconMapper>();
            Mapper.RegisterCustom<ClockDataPayload, Models.Domain.BeaconII, ClockDataPayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<ClockDataPayload, Models.Domain.SealBeacon, ClockDataPayloadToSealBeaconMapper>();
            Mapper.RegisterCustom<BeaconDataPayload, Models.Domain.BeaconII, BeaconDataPayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<BeaconDataPayload, Models.Domain.SealBeacon, BeaconDataPayloadToSealBeaconMapper>();
            Mapper.RegisterCustom<ConfigDataPayload, Models.Domain.BeaconII, ConfigDataPayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<ConfigDataPayload, Models.Domain.SealBeacon, ConfigDataPayloadToSealBeaconMapper>();
            Mapper.RegisterCustom<SnapshotDataPayload, Models.Domain.BeaconII, SnapshotDataPayloadToBeaconIIMapper>();
            Mapper.RegisterCustom<SnapshotDataPayload, Models.Domain.SealBeacon, SnapshotDataPayloadToSealBeaconMapper>();
            // Readings go into a StagedBeaconReadingList rather than straight onto a beacon.
            Mapper.RegisterCustom<ReadingDataPayload, StagedBeaconReadingList, ReadingDataPayloadToStagedBeaconReadingsMapper>();

            // this is a basic custom map that handles deconstructing parts of the payload into one object
			Mapper.RegisterCustom<Contracts.Network.IBLEDevice, Models.Domain.Tam, IBLEDeviceToTamMapper>();

            // -------------------------------------------
            // DOMAIN OBJECT -> DATA TRANSFER OBJECT
            // -------------------------------------------
            Mapper.RegisterCustom<Models.Domain.BeaconII, ConfigDataPayload, BeaconIIToConfigDataPayloadMapper>();
            Mapper.RegisterCustom<Models.Domain.SealBeacon, ConfigDataPayload, SealBeaconToConfigDataPayloadMapper>();
            // This lambda is the reverse of the ClockDataPayload-to-TimeSpan map above.
            Mapper.RegisterCustom<System.TimeSpan, ClockDataPayload>(src => src.ToPayload());

            // Compile builds the mapping code for every pair registered above, so it has to come
            // after the last registration.
            Mapper.Compile();

            return;
        }
    }
}
