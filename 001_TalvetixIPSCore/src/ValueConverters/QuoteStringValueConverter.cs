/*
 * Wraps the bound string in double quotes; a null value yields a pair of empty quotes.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class QuoteStringValueConverter : MvxValueConverter<string, string>
	{
		protected override string Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			return string.Format("\"{0}\"", value);
		}
	}
}
