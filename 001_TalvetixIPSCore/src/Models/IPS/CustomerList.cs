/*
 * Holds the customer list, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class CustomerList
	{
		public List<Customer> Customers { get; set; } = new List<Customer>();
	}
}
