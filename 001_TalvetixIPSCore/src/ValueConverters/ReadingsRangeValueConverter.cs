/*
 * Maps a readings-per-average count to and from an int through the ConvertTo and ConvertBack
 * extensions, bounded by the conversion manager's default low and high readings per average.
 */
using System;
using MvvmCross.Platform.Converters;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Contracts;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class ReadingsRangeValueConverter : MvxValueConverter<int, int>
	{
		public ReadingsRangeValueConverter()
		{
			// The manager is resolved in the constructor, so it has to be registered before any
			// instance is created.
			_conversionService = Mvx.Resolve<IConversionManager>();
		}

		protected override int Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Both bounds are reread on every call instead of being cached with the manager.
			var high = _conversionService.DefaultHighReadingsPerAverage;
			var low = _conversionService.DefaultLowReadingsPerAverage;

			return this.ConvertTo(low, high, value);
		}

		protected override int ConvertBack(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var high = _conversionService.DefaultHighReadingsPerAverage;
			var low = _conversionService.DefaultLowReadingsPerAverage;

			return this.ConvertBack(low, high, value);
		}

		private IConversionManager _conversionService;
	}
}
