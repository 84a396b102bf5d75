/*
 * Tutorial page with a localized title and instructions under IPSInsightTutorialVO keys, and the
 * IPSInsight image. Other base properties are left as they are.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class IPSInsightTutorialVO : TutorialVO
    {
        public IPSInsightTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("IPSInsightTutorialVO.Title");
            Instructions = TextSource.GetText("IPSInsightTutorialVO.Instructions");
            Image = TutorialImageEnum.IPSInsight;
        }
    }
}
