/*
 * Maps a double acceleration value to an int and back through the ConvertTo and ConvertBack
 * extensions, bounded by the conversion manager's default low and high runtime vibration
 * acceleration.
 */
using System;
using MvvmCross.Platform.Converters;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Contracts;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class RuntimeVibrationAccelerationRangeValueConverter : MvxValueConverter<double, int>
	{
		public RuntimeVibrationAccelerationRangeValueConverter()
		{
			// Resolved once per instance, so the manager must be registered before construction.
			_conversionService = Mvx.Resolve<IConversionManager>();
		}

		/// <summary>
		/// Unlike the other range converters, the bound value here is a double while the control
		/// side stays an int.
		/// </summary>
		protected override int Convert(double value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var high = _conversionService.DefaultHighRuntimeVibrationAcceleration;
			var low = _conversionService.DefaultLowRuntimeVibrationAcceleration;

			return this.ConvertTo(low, high, value);
		}

		protected override double ConvertBack(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var high = _conversionService.DefaultHighRuntimeVibrationAcceleration;
			var low = _conversionService.DefaultLowRuntimeVibrationAcceleration;

			return this.ConvertBack(low, high, value);
		}

		private IConversionManager _conversionService;
	}
}
