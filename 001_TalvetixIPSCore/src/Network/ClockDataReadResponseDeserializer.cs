/*
 * Decodes a clock read response: after the base header, the data section is one uint, which is
 * stored as ClockTimeInSeconds.
 */
namespace Talvetix.IPS.Core.Network
{
    public class ClockDataReadResponseDeserializer : DataPacketDeserializer<ClockDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, ClockDataPayload message)
        {
            message.ClockTimeInSeconds = reader.ReadUInt32();
        }
    }
}
