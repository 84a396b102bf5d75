/*
 * Holds the unit list, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class UnitList
	{
		public List<Unit> Units { get; set; } = new List<Unit>();
	}
}
