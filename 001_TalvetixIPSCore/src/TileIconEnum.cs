/*
 * Icons for action tiles, numbered 1 to 15; None is 0, the value of a default instance.
 */
namespace Talvetix.IPS.Core
{
    public enum TileIconEnum
    {
        None = 0,

        Config = 1,
        Clock = 2,
        Trend = 3,
        Clear = 4,
        Temperature = 5,
        Pressure = 6,
        Interval = 7,
        Presence = 8,
        Alarms = 9,
        Info = 10,
        Runtime = 11,
        AdvancedConfig = 12,
        Upload = 13,
        ClearAlarms = 14,
        Export = 15
    }
}
