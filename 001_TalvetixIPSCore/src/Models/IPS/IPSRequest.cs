/*
 * Carries the chosen customer, plant, unit and equipment ids, plus a file name and URL.
 */
namespace Talvetix.IPS.Core.Models.IPS
{
	public class IPSRequest
	{
		public string CustomerId { get; set; }
		public string PlantId { get; set; }
		public string UnitId { get;  set; }
		public string EquipmentId { get; set; }
		public string FileName { get; set; }
		public string Url { get; set; }
	}
}
