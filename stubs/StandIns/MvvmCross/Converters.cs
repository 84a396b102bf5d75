// Stand-in for MvvmCross 5's value converters (MvvmCross.Platform.Converters), which no
// registry serves.
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
    /// <summary>
    /// Converts a bound value for display and back.
    /// </summary>
    public abstract class MvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// A converter between TFrom and TTo; the untyped calls cast and forward to the typed ones.
    /// </summary>
    public abstract class MvxValueConverter<TFrom, TTo> : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert((TFrom)value, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack((TTo)value, targetType, parameter, culture);
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
