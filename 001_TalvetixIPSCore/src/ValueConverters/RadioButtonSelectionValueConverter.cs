/*
 * Generic base for enum radio buttons, where each button passes its enum member name as the
 * parameter.
 */
using System;
using MvvmCross.Platform.Converters;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class RadioButtonSelectionValueConverter<T> : MvxValueConverter<T, bool>
	{
		protected override bool Convert(T value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value.ToString().Equals((string)parameter);
		}

		protected override T ConvertBack(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{			
			// The bool is ignored, so the parameter's member is returned whether the button was
			// checked or unchecked.
			return (T)Enum.Parse(typeof(T), (string)parameter);
		}
	}
}
