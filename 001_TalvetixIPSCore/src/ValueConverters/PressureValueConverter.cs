/*
 * Formats a pressure number with the format service's pattern, without unit conversion or a unit
 * label.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class PressureValueConverter : MvxValueConverter<double, string>
	{
		public PressureValueConverter()
		{
			_formatService = Mvx.Resolve<IFormatService>();
		}

		protected override string Convert(double value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// No culture is passed, so decimal separators follow the current culture, not the
			// culture argument.
			return string.Format(_formatService.PressureFormat, value);
		}

		private IFormatService _formatService;
	}
}
