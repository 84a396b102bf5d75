/*
 * One timestamped sample of temperature, Y-axis vibration and battery, extended per beacon type.
 */
using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    public class BaseReading
    {
        public DateTime ReadingDateTime { get; set; }

        public double Temperature { get; set; }

        public double YAxisVibration { get; set; }

        public double Battery { get; set; }

        public DateTime CreateDateTime { get; set; }
    }
}
