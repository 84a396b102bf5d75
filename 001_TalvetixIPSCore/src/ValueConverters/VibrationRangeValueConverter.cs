/*
 * Maps a vibration reading to and from an integer through the ConvertTo and ConvertBack
 * extensions, bounded by the conversion manager's default low and high vibration.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class VibrationRangeValueConverter : MvxValueConverter<double, int>
    {
        private IConversionManager _conversionService;

        public VibrationRangeValueConverter()
        {
            _conversionService = Mvx.Resolve<IConversionManager>();
        }

        protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bounds are read on each call and not stored, so the next conversion follows the
            // manager's current values.
            double highRange = _conversionService.DefaultHighVibration;
            double lowRange = _conversionService.DefaultLowVibration;

            return this.ConvertTo(lowRange, highRange, value);
        }

        protected override double ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            double highRange = _conversionService.DefaultHighVibration;
            double lowRange = _conversionService.DefaultLowVibration;

            // Reverses Convert with the same low and high bounds.
            return this.ConvertBack(lowRange, highRange, value);
        }
    }
}
