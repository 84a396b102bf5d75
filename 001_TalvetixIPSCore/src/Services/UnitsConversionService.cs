/*
 * Converts pressure, length and temperature values between US and metric units with UnitsNet, and
 * looks up localized unit labels whose key suffix follows the user's unit setting.
 */
using System;
using MvvmCross.Localization;
using UnitsNet;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Services
{
	public class UnitsConversionService : IUnitsConversionService
	{
		private const int PRECISION = 4;

		private IMvxTextProvider _textProvider;
		private ISettingsService _settingsService;

		public UnitsConversionService(ISettingsService settingsService, IMvxTextProvider textProvider)
		{
			_textProvider = textProvider;	
			_settingsService = settingsService;		
		}

		/// <summary>
		/// Converts psi to bar rounded to PRECISION decimals, while ConvertPressureToUS below
		/// rounds to a whole psi.
		/// </summary>
		public double ConvertPressureToMetric(double pressure)
		{
			return Math.Round(Pressure.FromPoundsForcePerSquareInch(pressure).Bars, PRECISION);
		}

		public double ConvertPressureToUS(double pressure)
		{
			return Math.Round(Pressure.FromBars(pressure).PoundsForcePerSquareInch);
		}

		public double GetInchesFromMillimeters(double millimeters, int precision = PRECISION)
		{
			return Math.Round(Length.FromMillimeters(millimeters).Inches, precision);
		}

		public double GetMillimetersFromInches(double inches, int precision = PRECISION)
		{
			return Math.Round(Length.FromInches(inches).Millimeters, precision);
		}

		public double GetCelsiusFromFahrenheit(double f)
		{
			// Convert.ToInt32 rounds to the nearest whole degree, with ties going to even, so the
			// result is always whole; 100 °F is 37.78 °C and returns 38.
			return Convert.ToInt32(Temperature.FromDegreesFahrenheit(f).DegreesCelsius);
		}

		public double GetFahrenheitFromCelsius(double c)
		{
			return Convert.ToInt32(Temperature.FromDegreesCelsius(c).DegreesFahrenheit);
		}

		public string VibrationUnits
		{
			get { return GetUnitsText("Common.VibrationUnits"); }
		}

		public string BaseVibrationUnits
		{
			get { return GetUnitsText("Common.VibrationUnits", false); }
		}

		public string TemperatureUnits
		{
			get { return GetUnitsText("Common.TemperatureUnits"); }
		}

		public string BaseTemperatureUnits
		{
			get { return GetUnitsText("Common.TemperatureUnits", false); }
		}

		public string PressureUnits
		{
			get { return GetUnitsText("Common.PressureUnits"); }
		}

		public string BasePressureUnits
		{
			get { return GetUnitsText("Common.PressureUnits", false); }
		}

		public string ReadIntervalUnits
		{
			get { return GetText("Common.ReadIntervalUnits"); }
		}

		public string RuntimeDayUnits
		{
			get { return GetText("Common.RuntimeDayUnits"); }
		}

		public string RuntimeUnits
		{
			get { return GetText("Common.RuntimeUnits"); }
		}

		public string AccelerationUnits
		{
			get { return GetText("Common.AccelerationUnits"); }
		}

		/// <summary>
		/// Read from settings each time, so the unit labels follow a unit change without rebuilding
		/// the service.
		/// </summary>
		public bool IsUSUnits
		{
			get { return _settingsService.UnitsOfMeasure.Equals(UnitsOfMeasureEnum.US); }
		}

		public bool IsMetricUnits
		{
			get { return !IsUSUnits; }
		}

		private string GetText(string key)
		{
			return _textProvider.GetText("", "", key);
		}

		/// <summary>
		/// Builds keys such as "Common.PressureUnits.Metric". The suffix is Metric only when
		/// conversions are on and the setting is not US, so the Base properties, which pass false,
		/// always use the US key.
		/// </summary>
		private string GetUnitsText(string preKey, bool useConversions = true)
		{
			var postKey = (useConversions && IsMetricUnits) ? "Metric" : "US";
			var key = string.Format("{0}.{1}", preKey, postKey);
			return GetText(key);
		}
	}
}
