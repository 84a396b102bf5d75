/*
 * Names the tutorial images, numbered implicitly from zero, so inserting a member shifts the
 * numbers of every member after it.
 */
namespace Talvetix.IPS.Core
{
    public enum TutorialImageEnum
    {
        Introduction,
        HomeScreen,
        PairNewDevice,
        EnterPairingCode,
        ConfigureNewDevice,
        Hamburger,
        SelectDifferentDevices,
        Thresholds,
        TrendGraphs,
        IPSInsight,
        AlarmColorSealBeacon,
        AlarmColorBeaconPulse,
        ContactUs
    }
}
