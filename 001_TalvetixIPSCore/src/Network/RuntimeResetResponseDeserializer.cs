/*
 * Reads the reply's single ushort, converted to host order, into RuntimeReset.
 */
namespace Talvetix.IPS.Core.Network
{
    public class RuntimeResetResponseDeserializer : DataPacketDeserializer<RuntimeResetPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, RuntimeResetPayload message)
        {
            message.RuntimeReset = reader.ReadUInt16();
        }
    }
}
