/*
 * Equipment list item. GetSelectEquipment builds the placeholder entry with the SELECT id and
 * localized prompt text.
 */
using Talvetix.IPS.Core.Models.VO;

namespace Talvetix.IPS.Core.Models.IPS
{
	public class Equipment : ItemVO
	{
		public static Equipment GetSelectEquipment()
		{
			var model = new Equipment() { Id = SELECT };
			model.Name = model.TextSource.GetText("UploadViewModel.ListSelectEquipment");
			return model;
		}
    }
}
