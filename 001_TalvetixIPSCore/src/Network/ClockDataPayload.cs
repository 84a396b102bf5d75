/*
 * Message carrying a device clock value as a count of seconds in a uint.
 */
namespace Talvetix.IPS.Core.Network
{
    public class ClockDataPayload : DataMessage
    {
        public uint ClockTimeInSeconds { get; set; }
    }
}
