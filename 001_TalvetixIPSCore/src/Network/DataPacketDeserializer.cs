/*
 * Turns a DataPacket into a typed message. Deserialize copies the operation code, device type and
 * raw size into a new T, then reads the packet's data bytes through DeserializeHeader and then
 * DeserializeData from one stream. The non-generic interface method forwards to Deserialize, so
 * callers can decode without knowing T.
 */
using System;
using System.IO;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public abstract class DataPacketDeserializer<T> : IDataPacketDeserializer<T>, IDataPacketDeserializer where T : IDataMessage, new()
    {
        IDataMessage IDataPacketDeserializer.Deserialize(IDataPacket dataPacket)
        {
            return Deserialize(dataPacket);
        }

        public T Deserialize(IDataPacket dataPacket)
        {
            var bytes = dataPacket.GetDataBytes().ToArray();
            var message = new T
            {
                OperationCode = dataPacket.OperationCode,
                DeviceType = dataPacket.DeviceType
            };
            message.NetworkSizeInBytes = dataPacket.GetRawBytes().Count();

            using (var stream = new MemoryStream(bytes))
            {
                using (var reader = new DataPacketReader(stream))
                {
                    DeserializeHeader(reader, message);
                    DeserializeData(reader, message);
                }
            }

            return message;
        }

        protected virtual void DeserializeHeader(DataPacketReader reader, T message)
        {
            // The default header is the ushort sequence field, of which only the instance ID is
            // kept; CommandResponseDeserializer replaces it.
            var sequence = reader.ReadUInt16();
            message.InstanceID = SequenceConverter.ToInstanceID(sequence);
        }

        protected abstract void DeserializeData(DataPacketReader reader, T message);
    }
}
