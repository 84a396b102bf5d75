/*
 * Formats a runtime given in whole hours through the format service's FormatRuntime.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using Talvetix.IPS.Core.ValueConverters;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class RuntimeValueConverter : MvxValueConverter<int, string>
	{
		public RuntimeValueConverter() {
		}

		protected override string Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			var formatService = Mvx.Resolve<IFormatService>();
			var textProvider = Mvx.Resolve<IMvxTextProvider>();
			// TimeSpan.FromHours turns the int into a span, e.g. 30 becomes 1 day 6 hours before
			// formatting.
			var runtimeHours = TimeSpan.FromHours(value);

			return formatService.FormatRuntime(runtimeHours);
		}
	}
}
