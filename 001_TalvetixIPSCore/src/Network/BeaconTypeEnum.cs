/*
 * Identifies the kind of device, with zero, the default value, meaning the type is unknown.
 */
namespace Talvetix.IPS.Core.Network
{
	public enum BeaconTypeEnum : int
	{
		Unknown = 0,
		BeaconII = 1,
		SealBeacon = 2
	}
}
