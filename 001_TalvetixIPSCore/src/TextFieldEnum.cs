/*
 * Identifies editable text fields by explicit numbers from 1 to 14, not in declaration order;
 * Runtime is 9 and RuntimeVibrationThreshold is 3.
 */
namespace Talvetix.IPS.Core
{
    public enum TextFieldEnum
    {
        ReadingsPerAverage = 1,
        AlarmResetInterval = 2,
        Runtime = 9,
        VibrationAveraging = 4,
        XAxisVibration = 5,
        YAxisVibration = 6,
        ZAxisVibration = 7,
        HighTemperatureThreshold = 8,
        RuntimeVibrationThreshold = 3,
        ReadInterval = 10,
        ReadingDays = 11,
        TagName = 12,
        NoiseReduction = 13,
        NoiseReductionMetric = 14
    }
}
