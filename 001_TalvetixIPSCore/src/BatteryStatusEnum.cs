/*
 * Battery levels from None at zero up to High, plus NA.
 */
namespace Talvetix.IPS.Core
{
    public enum BatteryStatusEnum
	{
		None = 0,
		Low = 1,
		Medium = 2,
		High = 3,
		NA = 4
	}
}
