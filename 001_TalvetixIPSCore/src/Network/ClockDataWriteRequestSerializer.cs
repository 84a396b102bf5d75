using System.IO;

namespace Talvetix.IPS.Core.Network
{
    public class ClockDataWriteRequestSerializer : DataPacketSerializer<ClockDataPayload>
    {
        /// <summary>
        /// The header is a length byte, a 16-bit operation code and an instance byte.
        /// </summary>
        protected override void SerializeHeader(DataPacketWriter writer, ClockDataPayload message)
        {
            ((BinaryWriter) writer).Write((byte) 8);
            // Goes through DataPacketWriter, unlike the byte writes, which are cast to
            // BinaryWriter.
            writer.Write((ushort) OperationCodeEnum.WriteClockData);
            ((BinaryWriter) writer).Write(message.InstanceID);
        }

        protected override void SerializeData(DataPacketWriter writer, ClockDataPayload message)
        {
            writer.Write(message.ClockTimeInSeconds);
        }
    }
}
