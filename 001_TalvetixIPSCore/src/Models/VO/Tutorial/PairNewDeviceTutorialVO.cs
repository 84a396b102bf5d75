/*
 * Sets up the pair-new-device page at construction with a localized title, instructions and the
 * PairNewDevice image; other fields keep TutorialVO defaults.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class PairNewDeviceTutorialVO : TutorialVO
	{
		public PairNewDeviceTutorialVO()
		{
			SetUpTutorial();
		}

		private void SetUpTutorial()
		{
			Title = TextSource.GetText("PairNewDeviceTutorialVO.Title");
			Instructions = TextSource.GetText("PairNewDeviceTutorialVO.Instructions");
			Image = TutorialImageEnum.PairNewDevice;
		}
	}
}
