/*
 * Adds pressure and the presence-of-liquid value to a base reading.
 */
namespace Talvetix.IPS.Core.Models.Domain
{
    public class SealBeaconReading : BaseReading
    {
        public double Pressure { get; set; }
        public int PresenceDetected { get; set; }
    }
}
