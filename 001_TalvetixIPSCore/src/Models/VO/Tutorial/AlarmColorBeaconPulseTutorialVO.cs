/*
 * Tutorial page with a localized title and instructions under its own class-named keys, and the
 * AlarmColorBeaconPulse image. Other TutorialVO properties keep their base values.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class AlarmColorBeaconPulseTutorialVO : TutorialVO
    {
        public AlarmColorBeaconPulseTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("AlarmColorBeaconPulseTutorialVO.Title");
            Instructions = TextSource.GetText("AlarmColorBeaconPulseTutorialVO.Instructions");
            Image = TutorialImageEnum.AlarmColorBeaconPulse;
        }
    }
}
