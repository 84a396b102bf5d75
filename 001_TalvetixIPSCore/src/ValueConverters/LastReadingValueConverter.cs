/*
 * Shows how long ago a reading was taken, optionally prefixed with localized text whose key is the
 * binding parameter.
 */
using System;
using MvvmCross.Platform.Converters;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class LastReadingValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			var formatService = Mvx.Resolve<IFormatService>();

			// The input is treated as UTC; a local time shifts the span by the zone offset and a
			// future time gives a negative span.
			var timeDiff = DateTime.UtcNow - value;

			var formattedTime = formatService.FormatTimeSpan(timeDiff);

			return LocalizeLastReading(formattedTime, (string)parameter);
		}

		string LocalizeLastReading(string lastReading, string localizationKey)
		{
			// A null parameter skips localization; a non-string parameter would already have
			// thrown on the cast above.
			if (localizationKey == null)
				return lastReading;

			var textProvider = Mvx.Resolve<IMvxTextProvider>();

			var localizedText = textProvider.GetText(string.Empty, string.Empty, localizationKey);

			return string.Format("{0} {1}", localizedText, lastReading);
		}
	}
}
