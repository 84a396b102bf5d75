/*
 * Customer list item. GetSelectCustomer builds the placeholder entry with the SELECT id and
 * localized prompt text.
 */
using Talvetix.IPS.Core.Models.VO;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class Customer : ItemVO
	{
		public static Customer GetSelectCustomer()
		{
			var model = new Customer() { Id = SELECT };
			model.Name = model.TextSource.GetText("UploadViewModel.ListSelectCustomer");
			return model;
		}
    }
}
