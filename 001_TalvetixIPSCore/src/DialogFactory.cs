/*
 * Returns whatever IDialogService the MvvmCross container resolves, with no caching here.
 */
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Contracts.Services;

using MvvmCross.Platform;

namespace Talvetix.IPS.Core
{
	public class DialogFactory : IDialogFactory
	{
		public DialogFactory()
		{
		}

		public IDialogService GetDialogService()
        {
			return Mvx.Resolve<IDialogService>();
		}
	}
}
