/*
 * Fills the title, instructions and Thresholds image when constructed; the skip button and content
 * page defaults come from TutorialVO.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class ThresholdsTutorialVO : TutorialVO
	{
		public ThresholdsTutorialVO()
		{
			SetUpTutorial();
		}

		private void SetUpTutorial()
		{
			Title = TextSource.GetText("ThresholdsTutorialVO.Title");
			Instructions = TextSource.GetText("ThresholdsTutorialVO.Instructions");
			Image = TutorialImageEnum.Thresholds;
		}
	}
}
