/*
 * Device kinds; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Talvetix.IPS.Core
{
    public enum DeviceTypeEnum 
    {
        Unknown = 0,
		BeaconII = 1,
        Seal = 2
    }
}
