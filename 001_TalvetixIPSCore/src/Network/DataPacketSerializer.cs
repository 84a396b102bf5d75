/*
 * Template for turning a message into packet bytes. It writes a header (by default one placeholder
 * byte), the data and a one-byte footer placeholder. SerializeComplete then writes the size into
 * byte 0 and the checksum into the last byte of the finished array. The footer must exist because
 * CalculateChecksum overwrites the final byte. A message of the wrong type passed through the
 * non-generic interface fails the cast.
 */
using System.IO;

namespace Talvetix.IPS.Core.Network
{
    public abstract class DataPacketSerializer<T> : IDataPacketSerializer<T>
        where T : IDataMessage, new()
    {
        IDataPacket IDataPacketSerializer.Serialize(IDataMessage message)
        {
            return Serialize((T)message);
        }

        public IDataPacket Serialize(T message)
        {
            using (var stream = new MemoryStream())
            using (var writer = new DataPacketWriter(stream))
            {
                SerializeHeader(writer, message);
                SerializeData(writer, message);
                SerializeFooter(writer, message);

                var bytes = stream.ToArray();

                SerializeComplete(bytes);

                var result = new DataPacket(message.OperationCode, bytes)
                    {
                        DeviceType = message.DeviceType,
                        InstanceID = message.InstanceID, // FL-57
                    };
                return result;
            }
        }

        protected virtual void SerializeHeader(DataPacketWriter writer, T message)
        {
            writer.Write(byte.MaxValue);
        }

        protected virtual void SerializeData(DataPacketWriter writer, T message)
        {
        }

        protected virtual void SerializeFooter(DataPacketWriter writer, T message)
        {
            writer.Write(byte.MaxValue);
        }

        protected virtual void SerializeComplete(byte[] bytes)
        {
            bytes.CalculatePacketSize(storeValue: true);
            bytes.CalculateChecksum(storeValue: true);
        }
    }
}
