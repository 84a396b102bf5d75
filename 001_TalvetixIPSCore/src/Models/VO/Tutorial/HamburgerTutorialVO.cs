/*
 * Tutorial page with a localized title and instructions under HamburgerTutorialVO keys, and the
 * Hamburger image. Other base properties are left as they are.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class HamburgerTutorialVO : TutorialVO
    {
        public HamburgerTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("HamburgerTutorialVO.Title");
            Instructions = TextSource.GetText("HamburgerTutorialVO.Instructions");
            Image = TutorialImageEnum.Hamburger;
        }
    }
}
