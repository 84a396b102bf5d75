/*
 * On construction, fills the page's title and instructions from keys prefixed with the class name,
 * and sets the EnterPairingCode image.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class EnterPairingCodeTutorialVO : TutorialVO
	{
		public EnterPairingCodeTutorialVO()
		{
			SetUpTutorial();
		}

		private void SetUpTutorial()
		{
			Title = TextSource.GetText("EnterPairingCodeTutorialVO.Title");
			Instructions = TextSource.GetText("EnterPairingCodeTutorialVO.Instructions");
			Image = TutorialImageEnum.EnterPairingCode;
		}
	}
}
