/*
 * Builds the configure-new-device tutorial page on construction by loading its title and
 * instructions through TextSource and choosing its image.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class ConfigureNewDeviceTutorialVO : TutorialVO
	{
		public ConfigureNewDeviceTutorialVO()
		{
			SetUpTutorial();
		}

		private void SetUpTutorial()
		{
			Title = TextSource.GetText("ConfigureNewDeviceTutorialVO.Title");
			Instructions = TextSource.GetText("ConfigureNewDeviceTutorialVO.Instructions");
			Image = TutorialImageEnum.ConfigureNewDevice;
		}
	}
}
