/*
 * Tutorial page with a localized title and instructions under its own class-named keys, and the
 * AlarmColorSealBeacon image. Other TutorialVO properties keep their base values.
 */
namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    public class AlarmColorSealBeaconTutorialVO : TutorialVO
    {
        public AlarmColorSealBeaconTutorialVO()
        {
            SetUpTutorial();
        }

        private void SetUpTutorial()
        {
            Title = TextSource.GetText("AlarmColorSealBeaconTutorialVO.Title");
            Instructions = TextSource.GetText("AlarmColorSealBeaconTutorialVO.Instructions");
            Image = TutorialImageEnum.AlarmColorSealBeacon;
        }
    }
}
