/*
 * Contact tutorial page. Besides the localized title, instructions and email subheader text, it
 * hides the skip button, uses the action-page summary layout and stores the given command after
 * the text setup.
 */
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class ContactUsTutorialVO : TutorialVO
    {
        public ContactUsTutorialVO(MvxCommand command)
        {
            SetUpTutorial();
            Command = command;
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("ContactUsTutorialVO.Title");
            Instructions = TextSource.GetText("ContactUsTutorialVO.Instructions");
            SubHeader = TextSource.GetText("ContactUsTutorialVO.Email");
            Image = TutorialImageEnum.ContactUs;
            ShowSkipButton = false;
            ContentType = TutorialContentType.ActionPageSummary;
        }
    }
}
