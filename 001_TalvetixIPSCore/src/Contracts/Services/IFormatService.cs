/*
 * Turns time spans and runtime days into display strings. It also exposes format strings for
 * pressure, temperature, vibration and acceleration values, with separate graph formats.
 * FormatReadingDays takes caller-supplied low and high labels.
 */
using System;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IFormatService
    {
        string FormatTimeSpan(TimeSpan delta);
        string FormatRuntime(TimeSpan delta);
        string FormatReadingDays(TimeSpan delta, string lowLabel, string highLabel);
        string FormatRuntimeDay(int value);

        // Properties
        string PressureFormat { get; }
        string TemperatureFormat { get; }
        string VibrationFormat { get; }
        string AccelerationFormat { get; }

        string PressureGraphFormat { get; }
        string TemperatureGraphFormat { get; }
        string VibrationGraphFormat { get; }
    }
}
