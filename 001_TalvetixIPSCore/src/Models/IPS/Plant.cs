/*
 * Plant list item. GetSelectPlant builds the placeholder entry with the SELECT id and localized
 * prompt text.
 */
using Talvetix.IPS.Core.Models.VO;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class Plant : ItemVO
	{
		public static Plant GetSelectPlant()
		{
			var model = new Plant() { Id = SELECT };
			model.Name = model.TextSource.GetText("UploadViewModel.ListSelectPlant");
			return model;
		}
    }
}
