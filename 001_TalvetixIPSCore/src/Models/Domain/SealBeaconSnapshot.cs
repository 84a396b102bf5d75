/*
 * Adds pressure and presence-of-liquid statistics to the base snapshot. Pressure keeps a 90-day
 * minimum, maximum and average with latest and alarm values. Presence of liquid keeps only its
 * minimum, maximum, latest and alarm values, with no average.
 */
namespace Talvetix.IPS.Core.Models.Domain
{
    public class SealBeaconSnapshot : BaseBeaconSnapshot
    {
		public SealBeaconSnapshot()
        {
        }

        public double PressureMinimum { get; set; }

        public double PressureMaximum { get; set; }

        public double PressureAverage { get; set; }

        public double PressureData { get; set; }

        public double PressureAlarmData { get; set; }

        public long PressureAlarmTime { get; set; }

        /// <summary>
        /// Only these two presence fields get the 90-day prefix, matching the payload names they
        /// are copied from.
        /// </summary>
        public int PresenceOfLiquid90DayMin { get; set; }
        public int PresenceOfLiquid90DayMax { get; set; }
        public int PresenceOfLiquidData { get; set; }
        public int PresenceOfLiquidAlarmData { get; set; }
        public long PresenceOfLiquidAlarmTime { get; set; }
        

    }
}
