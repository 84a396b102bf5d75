/*
 * Adds X and Z axis vibration and a runtime count to a reading.
 */
namespace Talvetix.IPS.Core.Models.Domain
{
    public class BeaconIIReading : BaseReading
    {
        public double XAxisVibration { get; set; }

        public double ZAxisVibration { get; set; }

        public int Runtime { get; set; }
    }
}
