/*
 * Alarm kinds numbered from 1; mock data builds per-device candidate lists from these integer
 * values.
 */
namespace Talvetix.IPS.Core
{
    public enum AlarmTypeEnum
    {
        Vibration = 1,
        XAxisVibration = 2,
        YAxisVibration = 3,
        ZAxisVibration = 4,
        Temperature = 5,
        Pressure = 6,
        PresenceDetected = 7
    }
}
