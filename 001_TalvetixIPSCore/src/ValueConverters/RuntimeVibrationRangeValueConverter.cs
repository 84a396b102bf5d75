/*
 * Picks the acceleration or the velocity range converter from the binding parameter and forwards
 * each conversion, in either direction, to that one. Both inner converters are created once in the
 * constructor and reused for every call.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class RuntimeVibrationRangeValueConverter : MvxValueConverter<double, int>
    {
        private RuntimeVibrationVelocityRangeValueConverter _velocityConverter;
        private RuntimeVibrationAccelerationRangeValueConverter _accelerationConverter;

        public RuntimeVibrationRangeValueConverter()
        {
            _velocityConverter = new RuntimeVibrationVelocityRangeValueConverter();
            _accelerationConverter = new RuntimeVibrationAccelerationRangeValueConverter();
        }

        protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = 0;

            // The parameter must be a boxed VelocityTypeEnum, or this unboxing cast throws. Any
            // value other than Acceleration uses the velocity range.
            var velocityType = (VelocityTypeEnum)parameter;

            if (velocityType == VelocityTypeEnum.Acceleration)
            {
                // Calls the inner converter's public object-based Convert, so the value is boxed
                // and the returned object is unboxed with (int); the parameter passes through
                // unchanged.
                result = (int)_accelerationConverter.Convert(value, targetType, parameter, culture);
            }
            else
            {
                result = (int)_velocityConverter.Convert(value, targetType, parameter, culture);
            }

            return result;
        }

        protected override double ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = 0.0;

            var velocityType = (VelocityTypeEnum)parameter;

            if (velocityType == VelocityTypeEnum.Acceleration)
            {
                // Same route backwards: the public ConvertBack returns an object, which is unboxed
                // to double.
                result = (double)_accelerationConverter.ConvertBack(value, targetType, parameter, culture);
            }
            else
            {
                result = (double)_velocityConverter.ConvertBack(value, targetType, parameter, culture);
            }

            return result;
        }
    }
}
