/*
 * Decodes a command acknowledgement into CommandResponse: a four-byte header, then one result
 * byte.
 */
namespace Talvetix.IPS.Core.Network
{
    public class CommandResponseDeserializer : DataPacketDeserializer<CommandResponse>
    {
        /// <summary>
        /// This replaces the base header. Instead of a ushort sequence field, it reads and discards
        /// a length byte, then reads the operation code, which overwrites the one copied from the
        /// packet, and then a plain instance-ID byte.
        /// </summary>
        protected override void DeserializeHeader(DataPacketReader reader, CommandResponse message)
        {
            reader.ReadByte(); // message length
            message.OperationCode = (OperationCodeEnum) reader.ReadUInt16();
            message.InstanceID = reader.ReadByte();
        }

        protected override void DeserializeData(DataPacketReader reader, CommandResponse message)
        {
            message.ResultCode = (ResultCodeEnum) reader.ReadByte();
        }
    }
}
