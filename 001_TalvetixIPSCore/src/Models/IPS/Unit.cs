/*
 * Unit list item. GetSelectUnit builds the placeholder entry with the SELECT id and localized
 * prompt text.
 */
using Talvetix.IPS.Core.Models.VO;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class Unit : ItemVO
	{
		public static Unit GetSelectUnit()
		{
			var model = new Unit() { Id = SELECT };
			model.Name = model.TextSource.GetText("UploadViewModel.ListSelectUnit");
			return model;
		}
    }
}
