/*
 * Message carrying a single battery-voltage byte read from a device.
 */
namespace Talvetix.IPS.Core.Network
{
    public class BatteryVoltagePayload : DataMessage
    {
        public byte BatteryVoltage { get; set; }
    }
}
