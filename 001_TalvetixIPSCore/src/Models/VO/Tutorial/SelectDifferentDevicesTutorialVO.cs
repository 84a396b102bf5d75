/*
 * At construction, loads this page's title and instructions through TextSource and picks the
 * SelectDifferentDevices image, leaving the other TutorialVO defaults unchanged.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class SelectDifferentDevicesTutorialVO : TutorialVO
	{
		public SelectDifferentDevicesTutorialVO()
		{
			SetUpTutorial();
		}

		private void SetUpTutorial()
		{
			Title = TextSource.GetText("SelectDifferentDevicesTutorialVO.Title");
			Instructions = TextSource.GetText("SelectDifferentDevicesTutorialVO.Instructions");
			Image = TutorialImageEnum.SelectDifferentDevices;
		}
	}
}
