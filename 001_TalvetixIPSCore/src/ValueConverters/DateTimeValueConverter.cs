/*
 * Renders a DateTime as its short date and short time joined by a space.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class DateTimeValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Patterns come from CurrentUICulture, not the culture argument, while ToString with a
			// pattern takes names and separators from CurrentCulture, so the two cultures can mix.
			var datePattern = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
			var timePattern = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern;

			var shortDate = value.ToString(datePattern);
			var shortTime = value.ToString(timePattern);

			return string.Format("{0} {1}", shortDate, shortTime);
		}
	}
}
