/*
 * Contract for rendering a TutorialVO into a root view, with an overload that also takes an int
 * layout.
 */
using Android.Content.Res;
using Android.Views;
using Talvetix.IPS.Core.Models.VO.Tutorial;

namespace Talvetix.IPS.Droid.Contracts.Factories
{
	public interface ITutorialRenderer
	{		
		void Render (View root, TutorialVO tutorialVO);
		void Render (View root, TutorialVO tutorialVO, int layout);
	}
}
