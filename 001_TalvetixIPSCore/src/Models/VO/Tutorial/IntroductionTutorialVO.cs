/*
 * Two action pages that share the IntroductionTutorialVO subtitle key. The introduction page adds
 * instructions, a subheader and an image, hides the skip button and uses the introduction layout.
 * The presentation page uses the app-introduction title and text keys with the all-text layout; it
 * sets no image and leaves the skip button setting as the base has it.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class IntroductionTutorialVO : TutorialVO
    {
        public IntroductionTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("IntroductionTutorialVO.Title");
            SubTitle = TextSource.GetText("IntroductionTutorialVO.SubTitle");
            Instructions = TextSource.GetText("IntroductionTutorialVO.Instructions");
            Image = TutorialImageEnum.Introduction;
            SubHeader = TextSource.GetText("IntroductionTutorialVO.SubHeader");
            ShowSkipButton = false;
            ContentType = TutorialContentType.ActionPageIntroduction;
        }
    }

    public class PresentationTutorialVO : TutorialVO
    {
        public PresentationTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("IntroductionTutorialVO.AppIntroductionTitle");
            SubTitle = TextSource.GetText("IntroductionTutorialVO.SubTitle");
            Instructions = TextSource.GetText("IntroductionTutorialVO.AppIntroductionText");
            ContentType = TutorialContentType.ActionPageAllText;
        }
    }
}
