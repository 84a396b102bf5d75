using System;

namespace Talvetix.IPS.Core.Network
{
    public static class DataValueConverter
    {
        /// <summary>
        /// Scales by 255 and rounds: 0.5 gives 128. Negative results, or results above 65535, make
        /// Convert.ToUInt16 throw OverflowException.
        /// </summary>
        public static ushort ToFractionalPart(this Double value)
        {
            var result = Convert.ToUInt16(Math.Round(value * byte.MaxValue, 0));
            return result;
        }

        public static Double ToDecimalValue(this byte value, int precision)
        {
            var result = ((UInt16)value).ToDecimalValue(precision);
            return result;
        }

        /// <summary>
        /// Divides by 255 before rounding to precision digits: 128 with precision 2 gives 0.5.
        /// </summary>
        public static Double ToDecimalValue(this UInt16 value, int precision)
        {
            Double divisor = Convert.ToDouble(byte.MaxValue);
            var result = Math.Round((value / divisor), precision);
            return result;
        }
    }
}
