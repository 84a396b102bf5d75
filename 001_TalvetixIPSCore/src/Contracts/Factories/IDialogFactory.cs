using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.Contracts.Factories
{
	/// <summary>
	/// Supplies the dialog service.
	/// Lets callers get a dialog service without resolving it from the container themselves.
	/// </summary>
	public interface IDialogFactory
    {
		IDialogService GetDialogService();
    }
}
