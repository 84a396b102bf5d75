/*
 * Decodes a response that packs fixed-size beacon records back to back, appending each record to
 * BeaconDataPayload.Beacons.
 */
namespace Talvetix.IPS.Core.Network
{
    public class BeaconDataReadResponseDeserializer : DataPacketDeserializer<BeaconDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, BeaconDataPayload message)
        {
            // 12 is a 4-byte serial plus a 4-byte timestamp plus a 2-byte firmware field plus a
            // 2-byte option, read in that order. Records are read only while CanReadBytes(12) is
            // true.
            const int beaconSize = 12;
            while (reader.CanReadBytes(beaconSize))
            {
                var data = new BeaconDataPayload.BeaconData
                {
                    SerialNumber = reader.ReadUInt32(),
                    Timestamp = reader.ReadUInt32(),
                    FirmwareVersion = reader.ReadUInt16(),
                    AccelerationVelocityOption = reader.ReadUInt16()
                };

                message.Beacons.Add(data);
            }
        }
    }
}
