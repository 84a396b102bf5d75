/*
 * Decodes a battery-voltage response: after the base header, the data section is one byte, which
 * is copied into BatteryVoltage.
 */
namespace Talvetix.IPS.Core.Network
{
    public class BatteryVoltageReadResponseDeserializer : DataPacketDeserializer<BatteryVoltagePayload>
    {
        protected override void DeserializeData(DataPacketReader reader, BatteryVoltagePayload message)
        {
            message.BatteryVoltage = reader.ReadByte();
        }
    }
}
