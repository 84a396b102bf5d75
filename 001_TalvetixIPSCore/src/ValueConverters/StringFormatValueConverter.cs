/*
 * Applies a .NET format string given as the binding parameter, e.g. parameter "N2" turns 3.14159
 * into "3.14" under the current culture.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class StringFormatValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (parameter == null)
            {
                return value;
            }

            // The parameter is spliced into the placeholder, so it must not contain a brace or the
            // format call throws.
            return string.Format("{0:" + parameter + "}", value);
          }
    }
}
