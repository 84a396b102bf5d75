/*
 * Binding converter that shows the negation of a boolean, so true displays as false and false as
 * true.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class BoolInverterValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
