/*
 * Tutorial page with a localized title and instructions under TrendGraphsTutorialVO keys, and the
 * TrendGraphs image. Other base properties are left as they are.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class TrendGraphsTutorialVO : TutorialVO
    {
        public TrendGraphsTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("TrendGraphsTutorialVO.Title");
            Instructions = TextSource.GetText("TrendGraphsTutorialVO.Instructions");
            Image = TutorialImageEnum.TrendGraphs;
        }
    }
}
