/*
 * Presents device defaults and readings in the unit system chosen in settings, and turns
 * user-entered values back into US customary units. Defaults come from
 * AppConfiguration.DeviceDefaults in US units. Every getter reads the settings service on each
 * call, so results follow a change of unit system or vibration mode without rebuilding the object.
 * Pressure and temperature convert whenever the system is not US, while vibration converts only in
 * metric velocity mode and acceleration passes through unchanged. Get methods go from stored US
 * values to display units, Set methods go the other way, and the label properties name the unit
 * each value is shown in.
 */
using System;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Services;

namespace Talvetix.IPS.Core.Services
{
    public class ConversionManager : IConversionManager
    {
        /// <summary>
        /// Does the unit arithmetic and supplies the unit label strings; this class only decides
        /// when to call it and with what precision.
        /// </summary>
        private IUnitsConversionService _conversionService; 
        /// <summary>
        /// Source of the unit system, the vibration mode and the noise thresholds. It is read fresh
        /// on every property access, never cached here.
        /// </summary>
        private ISettingsService _settingsService;
        /// <summary>
        /// Decimal places passed to inch/millimetre conversions and to Math.Round in GetVibration;
        /// for example, 0.12345 rounded to 2 places is 0.12.
        /// </summary>
        private const int PRECISION = 2;

        /// <summary>
        /// Initializes a new instance of the ConversionManager class.
        /// </summary>
        public ConversionManager(ISettingsService settingsService, IUnitsConversionService conversionService)
        {
            _conversionService = conversionService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Returns the configured default pressure, converted to metric when the unit system is
        /// anything other than US. The high and low pressure defaults below follow the same
        /// pattern.
        /// </summary>
        public double DefaultPressure
        {
            get
            {
                double defaultPressure = AppConfiguration.DeviceDefaults.DefaultPressure;

                if (!IsUSUnits)
                {
                    return _conversionService.ConvertPressureToMetric(defaultPressure);
                }

                return defaultPressure;
            }
        }

        public double DefaultHighPressure
        {
            get
            {
                double highPressure = AppConfiguration.DeviceDefaults.DefaultHighPressure;

                if (!IsUSUnits)
                {
                    return _conversionService.ConvertPressureToMetric(highPressure);
                }

                return highPressure;
            }
        }

        public double DefaultLowPressure
        {
            get
            {
                double lowPressure = AppConfiguration.DeviceDefaults.DefaultLowPressure;

                if (!IsUSUnits)
                {
                    return _conversionService.ConvertPressureToMetric(lowPressure);
                }

                return lowPressure;
            }
        }

        /// <summary>
        /// Both branches return the configured value unchanged, so read intervals get no unit
        /// conversion in either system. The high and low read-interval defaults have the same
        /// shape.
        /// </summary>
        public int DefaultReadInterval
        {
            get
            {
                int readingInterval = AppConfiguration.DeviceDefaults.DefaultReadInterval;

                if (!IsUSUnits)
                {
                    return readingInterval;
                }

                return readingInterval;
            }
        }

        public int DefaultHighReadInterval
        {
            get
            {
                int readingInterval = AppConfiguration.DeviceDefaults.DefaultHighReadInterval;

                if (!IsUSUnits)
                {
                    return readingInterval;
                }

                return readingInterval;
            }
        }

        public int DefaultLowReadInterval
        {
            get
            {
                int readingInterval = AppConfiguration.DeviceDefaults.DefaultLowReadInterval;

                if (!IsUSUnits)
                {
                    return readingInterval;
                }

                return readingInterval;
            }
        }

        /// <summary>
        /// Converts the Fahrenheit default to Celsius outside the US system. The high and low
        /// temperature defaults behave the same way.
        /// </summary>
        public double DefaultTemperature
        {
            get
            {
                double defaultTemperature = AppConfiguration.DeviceDefaults.DefaultTemperature;

                if (!IsUSUnits)
                {
                    return _conversionService.GetCelsiusFromFahrenheit(defaultTemperature);
                }

                return defaultTemperature;
            }
        }

        public double DefaultHighTemperature
        {
            get
            {
                double defaultHighTemperature = AppConfiguration.DeviceDefaults.DefaultHighTemperature;

                if (!IsUSUnits)
                {
                    return _conversionService.GetCelsiusFromFahrenheit(defaultHighTemperature);
                }

                return defaultHighTemperature;
            }
        }

        public double DefaultLowTemperature
        {
            get
            {
                double defaultLowTemperature = AppConfiguration.DeviceDefaults.DefaultLowTemperature;

                if (!IsUSUnits)
                {
                    return _conversionService.GetCelsiusFromFahrenheit(defaultLowTemperature);
                }

                return defaultLowTemperature;
            }
        }

        /// <summary>
        /// The vibration mode picks between the velocity default and the acceleration default. The
        /// value is converted to millimetres only in metric velocity mode, so acceleration defaults
        /// come back as configured in both unit systems.
        /// </summary>
        public double DefaultVibration
        {
            get
            {
                var defaultVibration = IsVelocity ? AppConfiguration.DeviceDefaults.DefaultVibration : AppConfiguration.DeviceDefaults.DefaultVibrationAcceleration;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits && !IsAcceleration)
                {
                    // Goes through the converter with PRECISION decimals, while the other path
                    // returns the configured value unrounded. The high and low vibration defaults
                    // repeat this logic.
                    return _conversionService.GetMillimetersFromInches(defaultVibration, PRECISION);
                }

                return defaultVibration;
            }
        }

        public double DefaultHighVibration
        {
            get
            {
                var defaultHighVibration = IsVelocity ? AppConfiguration.DeviceDefaults.DefaultHighVibration : AppConfiguration.DeviceDefaults.DefaultHighVibrationAcceleration;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits && !IsAcceleration)
                {
                    return _conversionService.GetMillimetersFromInches(defaultHighVibration, PRECISION);
                }

                return defaultHighVibration;
            }
        }

        public double DefaultLowVibration
        {
            get
            {
                var defaultLowVibration = IsVelocity ? AppConfiguration.DeviceDefaults.DefaultLowVibration : AppConfiguration.DeviceDefaults.DefaultLowVibrationAcceleration;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits && !IsAcceleration)
                {
                    return _conversionService.GetMillimetersFromInches(defaultLowVibration, PRECISION);
                }

                return defaultLowVibration;
            }
        }

        /// <summary>
        /// Runtime defaults pass through untouched in both unit systems, and so do the high and low
        /// runtime defaults.
        /// </summary>
        public int DefaultRuntime
        {
            get
            {
                int defaultRuntime = AppConfiguration.DeviceDefaults.DefaultRuntime;

                if (!IsUSUnits)
                {
                    return defaultRuntime;
                }

                return defaultRuntime;
            }
        }

        public int DefaultHighRuntime
        {
            get
            {
                int defaultRuntime = AppConfiguration.DeviceDefaults.DefaultHighRuntime;

                if (!IsUSUnits)
                {
                    return defaultRuntime;
                }

                return defaultRuntime;
            }
        }

        public int DefaultLowRuntime
        {
            get
            {
                int defaultRuntime = AppConfiguration.DeviceDefaults.DefaultLowRuntime;

                if (!IsUSUnits)
                {
                    return defaultRuntime;
                }

                return defaultRuntime;
            }
        }

        public int DefaultReadingsPerAverage
        {
            get
            {
                int defaultReadingsPerAverage = AppConfiguration.DeviceDefaults.DefaultReadingsPerAverage;

                // No unit of measure conversion required
                return defaultReadingsPerAverage;
            }
        }

        public int DefaultHighReadingsPerAverage
        {
            get
            {
                int defaultHighReadingsPerAverage = AppConfiguration.DeviceDefaults.DefaultHighReadingsPerAverage;

                // No unit of measure conversion required
                return defaultHighReadingsPerAverage;
            }
        }

        public int DefaultLowReadingsPerAverage
        {
            get
            {
                int defaultLowReadingsPerAverage = AppConfiguration.DeviceDefaults.DefaultLowReadingsPerAverage;

                // No unit of measure conversion required
                return defaultLowReadingsPerAverage;
            }
        }

        public int DefaultAlarmResetInterval
        {
            get
            {
                int defaultAlarmResetInterval = AppConfiguration.DeviceDefaults.DefaultAlarmResetInterval;

                // No unit of measure conversion required
                return defaultAlarmResetInterval;
            }
        }

        public int DefaultHighAlarmResetInterval
        {
            get
            {
                int defaultAlarmResetInterval = AppConfiguration.DeviceDefaults.DefaultHighAlarmResetInterval;

                // No unit of measure conversion required
                return defaultAlarmResetInterval;
            }
        }

        public int DefaultLowAlarmResetInterval
        {
            get
            {
                int defaultAlarmResetInterval = AppConfiguration.DeviceDefaults.DefaultLowAlarmResetInterval;

                // No unit of measure conversion required
                return defaultAlarmResetInterval;
            }
        }

        /// <summary>
        /// Checks only the unit system and not the vibration mode, so in metric it converts to
        /// millimetres even when acceleration mode is selected, unlike DefaultVibration. The high
        /// and low variants match.
        /// </summary>
        public double DefaultRuntimeVibrationVelocity
        {
            get
            {
                var defaultVibration = AppConfiguration.DeviceDefaults.DefaultRuntimeVibrationVelocity;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits)
                {
                    return _conversionService.GetMillimetersFromInches(defaultVibration, PRECISION);
                }

                return defaultVibration;
            }
        }

        public double DefaultHighRuntimeVibrationVelocity
        {
            get
            {
                var defaultVibration = AppConfiguration.DeviceDefaults.DefaultHighRuntimeVibrationVelocity;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits)
                {
                    return _conversionService.GetMillimetersFromInches(defaultVibration, PRECISION);
                }

                return defaultVibration;
            }
        }

        public double DefaultLowRuntimeVibrationVelocity
        {
            get
            {
                var defaultVibration = AppConfiguration.DeviceDefaults.DefaultLowRuntimeVibrationVelocity;

                // USING INTERNATIONAL UNITS
                if (!IsUSUnits)
                {
                    return _conversionService.GetMillimetersFromInches(defaultVibration, PRECISION);
                }

                return defaultVibration;
            }
        }

        /// <summary>
        /// Runtime acceleration defaults, including the high and low ones, are returned as
        /// configured with no conversion in any unit system.
        /// </summary>
        public double DefaultRuntimeVibrationAcceleration
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultRuntimeVibrationAcceleration;
            }
        }

        public double DefaultHighRuntimeVibrationAcceleration
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultHighRuntimeVibrationAcceleration;
            }
        }

        public double DefaultLowRuntimeVibrationAcceleration
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultLowRuntimeVibrationAcceleration;
            }
        }

        /// <summary>
        /// Label for displayed vibration: the converter's velocity label in velocity mode, or its
        /// acceleration label in acceleration mode.
        /// </summary>
        public string VibrationUnits
        {
            get
            {
                if(!IsAcceleration)
                    return _conversionService.VibrationUnits;

                return _conversionService.AccelerationUnits;
            }
        }
            
        /// <summary>
        /// Label for unconverted vibration values. In acceleration mode it is the same acceleration
        /// label that VibrationUnits returns, since acceleration values are never converted here.
        /// </summary>
        public string BaseVibrationUnits
        {
            get
            {
                if(!IsAcceleration)
                    return _conversionService.BaseVibrationUnits;

                return _conversionService.AccelerationUnits;
            }
        }

        public string TemperatureUnits
        {
            get
            {
                return _conversionService.TemperatureUnits;
            }
        }

        public string BaseTemperatureUnits
        {
            get
            {
                return _conversionService.BaseTemperatureUnits;
            }
        }

        public string PressureUnits
        {
            get { return _conversionService.PressureUnits; }
        }

        public string BasePressureUnits
        {
            get { return _conversionService.BasePressureUnits; }
        }            

        public string ReadIntervalUnits
        {
            get
            {
                return _conversionService.ReadIntervalUnits;
            }
        }

        public string RuntimeUnits
        {
            get
            {
                return _conversionService.RuntimeUnits;
            }
        }

        public string RuntimeDayUnits
        {
            get
            {
                return _conversionService.RuntimeDayUnits;
            }
        }

        /// <summary>
        /// Reuses the runtime unit label. AlarmResetIntervalUnits below does the same.
        /// </summary>
        public string ReadingsPerAverageUnits
        {
            get { return _conversionService.RuntimeUnits; }
        }

        /// <summary>
        /// Always the velocity label, whatever the vibration mode setting is.
        /// </summary>
        public string RuntimeVibrationVelocityUnits
        {
            get { return _conversionService.VibrationUnits; }
        }

        public string RuntimeVibrationAccelerationUnits
        {
            get { return _conversionService.AccelerationUnits; }
        }

        public string AlarmResetIntervalUnits
        {
            get { return _conversionService.RuntimeUnits; }
        }

        /// <summary>
        /// Converts a stored Fahrenheit temperature to Celsius for display outside the US system.
        /// SetTemperature is the inverse, for values the user enters.
        /// </summary>
        public double GetTemperature(double temperature)
        {
            if (!IsUSUnits)
            {
                return _conversionService.GetCelsiusFromFahrenheit(temperature);
            }

            return temperature;
        }

        public double SetTemperature(double temperature)
        {
            // Convert to USC units
            if (!IsUSUnits)
            {
                // Outside the US system the input is taken as Celsius and returned in Fahrenheit,
                // so the stored value ends up in US units.
                return _conversionService.GetFahrenheitFromCelsius(temperature);
            }

            return temperature;
        }

        /// <summary>
        /// Converts a stored inch-based velocity to millimetres in metric velocity mode and
        /// otherwise only rounds. Example with the default precision of 2: in US mode 0.12345
        /// returns 0.12, and in acceleration mode the value is likewise only rounded, whatever the
        /// unit system.
        /// </summary>
        public double GetVibration(double vibration, int precision = PRECISION)
        {
            if (!IsUSUnits && !IsAcceleration)
            {
                return _conversionService.GetMillimetersFromInches(vibration, precision);
            }

            return Math.Round(vibration, precision); 

        }

        /// <summary>
        /// Uses the same branching as GetVibration, but the precision comes from the configured
        /// metric or US format precision rather than from a parameter. This matches the value
        /// GetCurrentUnitPrecision reports.
        /// </summary>
        public double GetTrendLineVibration(double vibration)
        {
            if (!IsUSUnits && !IsAcceleration)
            {
                return _conversionService.GetMillimetersFromInches(vibration, AppConfiguration.Formats.DecimalPrecision_Metric);
            }

            return Math.Round(vibration, AppConfiguration.Formats.DecimalPrecision_US);
        }

        /// <summary>
        /// Inverse of GetVibration for user input: in metric velocity mode, millimetres go back to
        /// inches. In every other case the value is returned unrounded, unlike GetVibration.
        /// </summary>
        public double SetVibration(double vibration)
        {
            if (!IsUSUnits && !IsAcceleration)
            {
                return _conversionService.GetInchesFromMillimeters(vibration, PRECISION);
            }

            return vibration;
        }

        /// <summary>
        /// Pressure depends on the unit system only, with no mode check as there is for vibration.
        /// SetPressure reverses the conversion for input.
        /// </summary>
        public double GetPressure(double pressure)
        {
            if (!IsUSUnits)
            {
                return _conversionService.ConvertPressureToMetric(pressure);
            }

            return pressure;
        }

        public double SetPressure(double pressure)
        {
            if (!IsUSUnits)
            {
                return _conversionService.ConvertPressureToUS(pressure);
            }

            return pressure;
        }

        /// <summary>
        /// Any unit system other than US counts as metric everywhere in this class.
        /// </summary>
        private bool IsUSUnits
        {
            get
            {
                return _settingsService.UnitsOfMeasure == UnitsOfMeasureEnum.US;
            }
        }

        private bool IsMetricUnits
        {
            get
            {
                return !IsUSUnits;
            }
        }

        /// <summary>
        /// Any vibration type other than Velocity makes IsAcceleration true.
        /// </summary>
        private bool IsVelocity
        {
            get
            {
                return _settingsService.VelocityType == VelocityTypeEnum.Velocity;
            }
        }

        private bool IsAcceleration
        {
            get
            {
                return !IsVelocity;
            }
        }

        /// <summary>
        /// Exposes the raw setting, so callers can compare it with US directly and skip conversion
        /// work.
        /// </summary>
        public UnitsOfMeasureEnum CurrentSystem
        {
            get
            {
                return _settingsService.UnitsOfMeasure;
            }
        }

        /// <summary>
        /// Decimal places for display in the current system; GetTrendLineVibration rounds to the
        /// same precisions.
        /// </summary>
        public int GetCurrentUnitPrecision()
        {
            if (!IsUSUnits)
                return AppConfiguration.Formats.DecimalPrecision_Metric;

            return AppConfiguration.Formats.DecimalPrecision_US;
        }

        /// <summary>
        /// Zeroes vibration at or below the noise threshold for the current unit system. Because
        /// the US and metric thresholds are separate settings, the input must already be in the
        /// current system's units. Example: with a threshold of 0.05, an input of 0.05 returns 0
        /// and an input of 0.06 returns 0.06.
        /// </summary>
        public double RemoveNoise(double vibration)
        {
            double noiseReductionValue = _settingsService.UnitsOfMeasure == UnitsOfMeasureEnum.US ? _settingsService.NoiseReductionValue : _settingsService.NoiseReductionMetricValue;

            if (vibration <= noiseReductionValue)
                return 0;

            return vibration;
        }
    }    
}
