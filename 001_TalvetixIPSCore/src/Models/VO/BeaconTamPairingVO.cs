/*
 * View object naming one Tam–Beacon pair and whether it is current.
 */
namespace Talvetix.IPS.Core.Models.VO
{
	public class BeaconTamPairingVO : BaseVO
	{
		public int TamId { get; set; }
		public int BeaconId { get; set; }
		public bool IsCurrent { get; set; }
	}
}
