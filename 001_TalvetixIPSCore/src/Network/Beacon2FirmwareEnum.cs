/*
 * Lists Beacon II firmware versions as explicit integer codes that increase with each listed
 * version.
 */
namespace Talvetix.IPS.Core.Network
{
	public enum Beacon2FirmwareEnum : int
	{
		B2_1 = 100,
		B2_1_6 = 160,
		B2_1_9R2 = 190,
		B2_1_13R3 = 1300,
		B2_1_15 = 1500,
		B2_1_16 = 1600,
		B2_1_17 = 1700,
		B2_1_19 = 1900,
		B2_1_22R3 = 2230,
		B2_1_22R4 = 2240,
		B2_1_23R3 = 2330
	}
}
