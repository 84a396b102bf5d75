/*
 * Translates a reading-days count to and from an integer through the ConvertTo and ConvertBack
 * extension helpers, bounded by the configured low and high reading-day defaults.
 */
using Talvetix.IPS.Core.Extensions;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class ReadingDaysRangeValueConverter : MvxValueConverter<int, int>
    {
        protected override int Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            int max = AppConfiguration.DeviceDefaults.DefaultHighReadingDays; // 6 years
            int min = AppConfiguration.DeviceDefaults.DefaultLowReadingDays;

            return this.ConvertTo(min, max, value);
        }

        /// <summary>
        /// Both directions read the same two bounds, so a value converted and then converted back
        /// uses the same range.
        /// </summary>
        protected override int ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            int max = AppConfiguration.DeviceDefaults.DefaultHighReadingDays; // 6 years
            int min = AppConfiguration.DeviceDefaults.DefaultLowReadingDays;

            return this.ConvertBack(min, max, value);
        }
    }
}
