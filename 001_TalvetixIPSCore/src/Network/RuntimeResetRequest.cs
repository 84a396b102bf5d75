/*
 * Sends a runtime reset as a packet whose header carries the WriteRuntimeReset code whatever the
 * message's own OperationCode is. The data is a single ushort in network order. The literal first
 * byte is overwritten by the computed size in SerializeComplete.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class RuntimeResetPayload : DataMessage
    {
        public UInt16 RuntimeReset { get; set; }
    }

    public class RuntimeResetRequestSerializer : DataPacketSerializer<RuntimeResetPayload>
    {
        protected override void SerializeHeader(DataPacketWriter writer, RuntimeResetPayload message)
        {
            writer.Write((byte)6);
            writer.Write((ushort)OperationCodeEnum.WriteRuntimeReset);
            writer.Write(message.InstanceID); // FL-57
        }

        protected override void SerializeData(DataPacketWriter writer, RuntimeResetPayload message)
        {
            writer.Write(message.RuntimeReset);
        }
    }
}
