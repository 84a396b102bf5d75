/*
 * Base tutorial page data: the constructor sets the title, instructions, subtitle and subheader to
 * empty strings, shows the skip button and uses the ContentPage content type.
 */
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
	public class TutorialVO : BaseVO, ITutorial
	{
		public TutorialVO()
		{
			Title = string.Empty;
			Instructions = string.Empty;
			SubTitle = string.Empty;
			SubHeader = string.Empty;

			ShowSkipButton = true;
			ContentType = TutorialContentType.ContentPage;
		}

		public string Title { get; set; }

		public string SubTitle { get; set; }

		/// <summary>
		/// The constructor does not set this, so it stays null unless assigned; Command is also
		/// null by default.
		/// </summary>
		public string SecondHeader { get; set; }

		public string Instructions { get; set; }

		public string SubHeader { get; set; }

		public TutorialImageEnum Image { get; set; }

		public MvxCommand Command { get; set; }

		public bool ShowSkipButton { get; set; }

		public TutorialContentType ContentType { get; set; }
	}
}
