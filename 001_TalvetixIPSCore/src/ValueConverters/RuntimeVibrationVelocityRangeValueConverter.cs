/*
 * Maps a runtime vibration velocity to and from an integer through the ConvertTo and ConvertBack
 * extensions, bounded by the conversion manager's default low and high runtime velocity.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class RuntimeVibrationVelocityRangeValueConverter : MvxValueConverter<double, int>
    {
        private IConversionManager _conversionService;

        public RuntimeVibrationVelocityRangeValueConverter()
        {
            _conversionService = Mvx.Resolve<IConversionManager>();
        }

        protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bounds are read from the manager on every call rather than cached, so a change
            // in its values applies to the next conversion.
            double highRange = _conversionService.DefaultHighRuntimeVibrationVelocity;
            double lowRange = _conversionService.DefaultLowRuntimeVibrationVelocity;

            return this.ConvertTo(lowRange, highRange, value);
        }

        protected override double ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            double highRange = _conversionService.DefaultHighRuntimeVibrationVelocity;
            double lowRange = _conversionService.DefaultLowRuntimeVibrationVelocity;

            // Uses the same low and high bounds as Convert, so a round trip stays within one
            // range.
            return this.ConvertBack(lowRange, highRange, value);
        }
    }
}
