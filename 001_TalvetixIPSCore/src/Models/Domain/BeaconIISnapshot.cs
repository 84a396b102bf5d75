/*
 * Adds X and Z axis vibration statistics to the base snapshot, with the same set as the Y axis.
 * SnapshotDataPayloadToBeaconIIMapper fills the minimum, maximum, average and alarm values after
 * converting them to the beacon's velocity units, and copies the alarm times raw.
 */
namespace Talvetix.IPS.Core.Models.Domain
{
    public class BeaconIISnapshot : BaseBeaconSnapshot
    {
        public BeaconIISnapshot()
        {
        }

        public double XAxisVibrationMinimum { get; set; }

        public double XAxisVibrationMaximum { get; set; }

        public double XAxisVibrationAverage { get; set; }

        public double XAxisVibrationData { get; set; }

        public double XAxisVibrationAlarmData { get; set; }

        public long XAxisVibrationAlarmTime { get; set; }

        public double ZAxisVibrationMinimum { get; set; }

        public double ZAxisVibrationMaximum { get; set; }

        public double ZAxisVibrationAverage { get; set; }

        public double ZAxisVibrationData { get; set; }

        public double ZAxisVibrationAlarmData { get; set; }

        public long ZAxisVibrationAlarmTime { get; set; }
    }
}
