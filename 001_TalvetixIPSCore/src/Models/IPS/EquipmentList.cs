/*
 * Holds the equipment list, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class EquipmentList
	{
		public List<Equipment> Equipment { get; set; } = new List<Equipment>();
	}
}
