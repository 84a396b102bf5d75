using Talvetix.IPS.Core.Models;

namespace Talvetix.IPS.Core.Contracts.Services
{
	/// <summary>
	/// Provides unit conversions and unit lables
	/// </summary>
	public interface IUnitsConversionService
	{
		/// <summary>
		/// Gets the inches from millimeters.
		/// </summary>
		/// <returns>The inches from millimeters.</returns>
		/// <param name="millimeters">Millimeters.</param>
		/// <param name="precision">Precision.</param>
		double GetInchesFromMillimeters(double millimeters, int precision);

		/// <summary>
		/// Gets the millimeters from inches.
		/// </summary>
		/// <returns>The millimeters from inches.</returns>
		/// <param name="inches">Inches.</param>
		/// <param name="precision">Precision.</param>
		double GetMillimetersFromInches(double inches, int precision);

		/// <summary>
		/// Converts pressure from US units to metric units.
		/// </summary>
		double ConvertPressureToMetric(double pressure);

		/// <summary>
		/// Converts pressure from metric units back to US units.
		/// </summary>
		double ConvertPressureToUS(double pressure);

		/// <summary>
		/// Example: 212 degrees Fahrenheit gives 100 degrees Celsius.
		/// </summary>
		double GetCelsiusFromFahrenheit(double f);

		double GetFahrenheitFromCelsius(double c);


		/// <summary>
		/// Unit labels follow the chosen units setting; Base labels give the stored unit.
		/// </summary>
		string VibrationUnits { get; }
		string BaseVibrationUnits { get; }

		string TemperatureUnits { get; }
		string BaseTemperatureUnits { get; }

		string PressureUnits { get; }
		string BasePressureUnits { get; }

		string ReadIntervalUnits { get; }

		/// <summary>
		/// Label for runtime in hours, with a separate label for days.
		/// </summary>
		string RuntimeUnits { get; }
		string RuntimeDayUnits { get; }

		string AccelerationUnits { get; }
	}
}
