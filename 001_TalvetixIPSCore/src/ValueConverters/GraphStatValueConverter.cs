/*
 * Formats a graph statistic as a number plus unit, where the binding parameter names the trend
 * line the value belongs to. Axis lines reuse VibrationValueConverter, temperature and pressure
 * reuse their own converters, each created per call, and the unit label comes from the conversion
 * manager.
 */
using System;
using System.Text;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class GraphStatValueConverter : MvxValueConverter<double, string>
	{
		protected override string Convert(double value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The parameter must be a TrendLineEnum; a null or any other type throws on this cast.
			var trendLineParameter = (TrendLineEnum)parameter;
            var conversionService = Mvx.Resolve<IConversionManager>();

			// Trend lines without a case keep this raw ToString and an empty unit, leaving a
			// trailing space.
			var valueStr = value.ToString();
			var unit = string.Empty;

            switch (trendLineParameter)
            {
                case TrendLineEnum.XAxis:
                case TrendLineEnum.YAxis:
                case TrendLineEnum.ZAxis:
                    // Passing null as parameter makes the vibration converter fall back to its
                    // velocity format.
                    valueStr = new VibrationValueConverter().Convert(value, targetType, null, culture).ToString();
                    unit = conversionService.VibrationUnits;
                    break;
                case TrendLineEnum.Temperature:
                    valueStr = new TemperatureValueConverter().Convert(value, targetType, null, culture).ToString();
                    unit = conversionService.TemperatureUnits;
                    break;
                case TrendLineEnum.Pressure:
                    valueStr = new PressureValueConverter().Convert(value, targetType, null, culture).ToString();
                    unit = conversionService.PressureUnits;
                    break;
            }

			return string.Format("{0} {1}", valueStr, unit);
		}
	}
}
