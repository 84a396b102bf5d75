/*
 * Converts a double pressure to an int and back. The range bounds are the conversion manager's
 * default low and high pressures, and the scaling itself is done by ValueConverterExtensions.
 */
namespace Talvetix.IPS.Droid.ValueConverters
{
    using System;
    using System.Globalization;
    using MvvmCross.Platform.Converters;
    using MvvmCross.Platform;
    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.Extensions;

    public class PressureRangeValueConverter : MvxValueConverter<double, int>
    {
        private IConversionManager _conversionService;

        public PressureRangeValueConverter()
        {
            // The conversion manager is resolved once, when the converter is constructed, so it
            // must already be registered by then; its default pressures are still read on every
            // conversion.
            _conversionService = Mvx.Resolve<IConversionManager>();
        }

        protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            var highPressure = _conversionService.DefaultHighPressure;
            var lowPressure = _conversionService.DefaultLowPressure;
            return ValueConverterExtensions.ConvertTo(this, lowPressure, highPressure, value);
        }

        protected override double ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            var highPressure = _conversionService.DefaultHighPressure;
            var lowPressure = _conversionService.DefaultLowPressure;
            // The int is widened to double so it can be scaled back using the same low and high
            // bounds as Convert.
            return ValueConverterExtensions.ConvertBack(this, lowPressure, highPressure, (double)value);
        }
    }
}
