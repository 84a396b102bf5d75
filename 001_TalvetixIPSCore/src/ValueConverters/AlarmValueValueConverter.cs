/*
 * Formats an alarm threshold for display, where the bound value only selects the alarm type and
 * the number itself arrives as the binding parameter. Presence alarms show the parameter as a
 * boolean string. Pressure, temperature and all four vibration kinds pass it through the
 * conversion manager's unit conversion and the format service's pattern, then append the manager's
 * unit label.
 */
using System;
using MvvmCross.Platform.Converters;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class AlarmValueValueConverter : MvxValueConverter<AlarmTypeEnum, string>
	{
		public AlarmValueValueConverter()
		{
			_conversionService = Mvx.Resolve<IConversionManager>();
			_formatService = Mvx.Resolve<IFormatService>();
		}

		protected override string Convert(AlarmTypeEnum value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// For the numeric cases the parameter must be a boxed double, since the casts below
			// unbox it directly and a boxed int or null would throw.
			var valueToDisplay = parameter;
			var displayValue = string.Empty;

			switch (value)
			{
				case AlarmTypeEnum.PresenceDetected:
					displayValue = System.Convert.ToBoolean(valueToDisplay).ToString();
					break;
				case AlarmTypeEnum.Pressure:
					{
						// The culture applies only to the number; the outer "{0} {1}" join just
						// puts a space between number and unit.
						var pressureNumber = string.Format(culture, _formatService.PressureFormat, _conversionService.GetPressure((double)valueToDisplay));
						displayValue = string.Format("{0} {1}",
													 pressureNumber,
													 _conversionService.PressureUnits);
					}
					break;
				case AlarmTypeEnum.Temperature:
					{
						var temperatureNumber = string.Format(culture, _formatService.TemperatureFormat, _conversionService.GetTemperature((double)valueToDisplay));
						displayValue = string.Format("{0} {1}",
													 temperatureNumber,
													 _conversionService.TemperatureUnits);
					}
					break;
				case AlarmTypeEnum.Vibration:
				case AlarmTypeEnum.XAxisVibration:
				case AlarmTypeEnum.YAxisVibration:
				case AlarmTypeEnum.ZAxisVibration:
					{
						// Vibration also passes the manager's current unit precision into
						// GetVibration, unlike pressure and temperature.
						var vibrationNumber = string.Format(culture, _formatService.VibrationFormat, _conversionService.GetVibration((double)valueToDisplay, _conversionService.GetCurrentUnitPrecision()));

						displayValue = string.Format("{0} {1}",
													 vibrationNumber,
													 _conversionService.VibrationUnits);
					}
					break;
			}

			return displayValue;
		}

		private IConversionManager _conversionService;
		private IFormatService _formatService;
	}
}
