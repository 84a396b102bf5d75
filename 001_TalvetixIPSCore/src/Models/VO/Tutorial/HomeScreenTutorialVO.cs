/*
 * Home-screen tutorial page. Its text keys use the HomeTutorialVO prefix rather than the class
 * name, and it shows the HomeScreen image.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class HomeScreenTutorialVO : TutorialVO
    {
        public HomeScreenTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("HomeTutorialVO.Title");
            Instructions = TextSource.GetText("HomeTutorialVO.Instructions");
            Image = TutorialImageEnum.HomeScreen;
        }
    }
}
