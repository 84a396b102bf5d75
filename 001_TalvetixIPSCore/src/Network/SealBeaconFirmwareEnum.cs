/*
 * Lists Seal Beacon firmware versions as explicit integer codes that increase with each listed
 * version.
 */
namespace Talvetix.IPS.Core.Network
{
	public enum SealBeaconFirmwareEnum : int
	{
		SB_1_2 = 1200,
		SB_1_2_NP = 1210,
		SB_1_3_NP = 1300,
		SB_1_5 = 1500,
	}
}
