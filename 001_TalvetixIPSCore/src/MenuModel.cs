/*
 * One menu entry: a title, an image name and its navigation command.
 */
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core
{
	public class MenuModel
	{
		public string Title { get; set; }
		public string ImageName {get;set;}
		public IMvxCommand Navigate { get; set; }

	}
}
