/*
 * Gives unit conversions and display metadata for the unit system in CurrentSystem, either US or
 * Metric. For each configurable setting it supplies a starting value and low and high bounds. It
 * also gives display and base unit labels, and paired Get and Set conversions for pressure,
 * temperature and vibration. Vibration has extra trend-line scaling and noise removal.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IConversionManager
    {
        UnitsOfMeasureEnum CurrentSystem { get; }

        /// <summary>
        /// Every setting has a Low, a High and a plain Default value, and each value is typed int
        /// or double to match the field.
        /// </summary>
        double DefaultHighPressure { get; }
        int DefaultHighReadInterval { get; }
        double DefaultHighTemperature { get; }
        double DefaultHighVibration { get; }

        /// <summary>
        /// Runtime vibration limits come in both a velocity form and an acceleration form.
        /// </summary>
        int DefaultHighRuntime { get; }
        double DefaultHighRuntimeVibrationVelocity { get; }
        double DefaultHighRuntimeVibrationAcceleration { get; }

        int DefaultHighReadingsPerAverage { get; }
        int DefaultHighAlarmResetInterval { get; }

        double DefaultLowPressure { get; }
        int DefaultLowReadInterval { get; }
        double DefaultLowTemperature { get; }
        double DefaultLowVibration { get; }

        int DefaultLowRuntime { get; }
        double DefaultLowRuntimeVibrationVelocity { get; }
        double DefaultLowRuntimeVibrationAcceleration { get; }

        int DefaultLowReadingsPerAverage { get; }
        int DefaultLowAlarmResetInterval { get; }

        double DefaultPressure { get; }
        int DefaultReadInterval { get; }
        double DefaultTemperature { get; }
        double DefaultVibration { get; }

        int DefaultRuntime { get; }
        double DefaultRuntimeVibrationVelocity { get; }
        double DefaultRuntimeVibrationAcceleration { get; }

        int DefaultReadingsPerAverage { get; }
        int DefaultAlarmResetInterval { get; }
        
        /// <summary>
        /// Pressure, temperature and vibration each have a current label and a Base label; the
        /// other quantities have only a current label.
        /// </summary>
        string PressureUnits { get; }
        string BasePressureUnits { get; }

        string ReadIntervalUnits { get; }

        string TemperatureUnits { get; }
        string BaseTemperatureUnits { get; }

        string VibrationUnits { get; }
        string BaseVibrationUnits { get; }

        string RuntimeUnits { get; }
        string RuntimeDayUnits { get; }
        string RuntimeVibrationVelocityUnits { get; }
        string RuntimeVibrationAccelerationUnits { get; }

        string ReadingsPerAverageUnits { get; }
        string AlarmResetIntervalUnits { get; }

        double GetPressure(double pressure);
        double GetTemperature(double temperature);
        /// <summary>
        /// Vibration is the only conversion that takes a precision argument, and it defaults to 2.
        /// </summary>
        double GetVibration(double vibration, int precision = 2);
        double SetPressure(double pressure);
        double SetTemperature(double temperature);
        double SetVibration(double vibration);
        double GetTrendLineVibration(double vibration);

        int GetCurrentUnitPrecision();
        double RemoveNoise(double vibration);
    }
}
