/*
 * Holds the plant list, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class PlantList
	{
		public List<Plant> Plants { get; set; } = new List<Plant>();
	}
}
