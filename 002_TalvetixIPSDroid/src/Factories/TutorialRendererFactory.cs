/*
 * Returns a new TutorialRenderer for any tutorial; the TutorialVO argument is not read.
 */
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.VO.Tutorial;
using Talvetix.IPS.Droid.Renderers;

namespace Talvetix.IPS.Droid.Factories
{
    public class TutorialRendererFactory
    {
        public static TutorialRenderer GetRenderer(TutorialVO tutorialVO)
        {
            return new TutorialRenderer();
        }
    }
}
