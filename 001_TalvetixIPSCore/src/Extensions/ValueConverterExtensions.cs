/*
 * Linearly rescales values between a threshold range and the fixed 0..ValueConverterRange scale
 * used by MvvmCross value converters. ConvertTo goes forward, and ConvertBack returns a scale
 * position to the threshold range clamped to its bounds. The converter instance only selects the
 * int or double overload and is not otherwise read.
 */
using MvvmCross.Platform.Converters;
using System;

namespace Talvetix.IPS.Core.Extensions
{
    public static class ValueConverterExtensions
    {
        /// <summary>
        /// Forward mapping is not clamped: a value below lowThreshold gives a negative result. For
        /// example, low 10, high 30 and value 15 give a quarter of ValueConverterRange, rounded
        /// half away from zero. lowThreshold and highThreshold must differ.
        /// </summary>
        public static int ConvertTo(this MvxValueConverter<int, int> source, double lowThreshold, double highThreshold, int value)
        {
            var destRange = AppConfiguration.Platform.ValueConverterRange;

            // Pushed this down from the view to the converter
            return (int)Math.Round(((value - lowThreshold) / (highThreshold - lowThreshold)) * destRange, MidpointRounding.AwayFromZero);
        }

        public static int ConvertTo(this MvxValueConverter<double, int> source, double lowThreshold, double highThreshold, double value)
        {
            var destRange = AppConfiguration.Platform.ValueConverterRange;

            // Pushed this down from the view to the converter
            return (int)Math.Round(((value - lowThreshold) / (highThreshold - lowThreshold)) * destRange, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Inverse of ConvertTo: it rounds half away from zero first and then clamps to
        /// [lowThreshold, highThreshold], so off-scale positions pin to the nearest bound.
        /// </summary>
        public static int ConvertBack(this MvxValueConverter<int, int> source, double lowThreshold, double highThreshold, int value)
        {
            double srcRange = AppConfiguration.Platform.ValueConverterRange;
            var dstRange = highThreshold - lowThreshold;

            // Returns value to destination space
            var result = Math.Round((value / srcRange) * dstRange + lowThreshold, MidpointRounding.AwayFromZero);

            if (result < lowThreshold)
            {
                result = lowThreshold;
            }
            if (result > highThreshold)
            {
                result = highThreshold;
            }
            return (int)result;
        }

        /// <summary>
        /// Same inverse as the int overload but without rounding, so fractional results pass
        /// through before clamping.
        /// </summary>
        public static double ConvertBack(this MvxValueConverter<double, int> source, double lowThreshold, double highThreshold, double value)
        {
            double srcRange = AppConfiguration.Platform.ValueConverterRange;
            var dstRange = highThreshold - lowThreshold;

            // Returns value to destination space
            var result = ((value / srcRange) * dstRange + lowThreshold);

            if (result < lowThreshold)
            {
                result = lowThreshold;
            }
            if (result > highThreshold)
            {
                result = highThreshold;
            }
            return result;
        }
    }
}
