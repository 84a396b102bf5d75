/*
 * Encodes a clock write request: a header made of a length byte, the WriteClockData operation code
 * and the instance ID, then the clock seconds.
 */
namespace Talvetix.IPS.Core.Network
{
    public class ClockDataWriteRequestSerializer : DataPacketSerializer<ClockDataPayload>
    {
        protected override void SerializeHeader(DataPacketWriter writer, ClockDataPayload message)
        {
            // 8 equals the 1+2+1 header bytes written here plus the 4-byte clock value.
            writer.Write((byte) 8);
            writer.Write((ushort) OperationCodeEnum.WriteClockData);
            writer.Write(message.InstanceID);
        }

        protected override void SerializeData(DataPacketWriter writer, ClockDataPayload message)
        {
            writer.Write(message.ClockTimeInSeconds);
        }
    }
}
