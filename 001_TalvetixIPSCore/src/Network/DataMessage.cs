/*
 * Base for decoded messages. DataPacketDeserializer fills these fields, setting NetworkSizeInBytes
 * to the raw packet length with the checksum included.
 */
namespace Talvetix.IPS.Core.Network
{
    public class DataMessage : IDataMessage
    {
        public int NetworkSizeInBytes { get; set; }

        public BeaconTypeEnum DeviceType { get; set; }

        public OperationCodeEnum OperationCode { get; set; }

        public byte InstanceID { get; set; }
    }
}
