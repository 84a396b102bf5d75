using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Contracts.Factories
{
    /// <summary>
    /// Supplies the dialog service.
    /// </summary>
    public interface IDialogFactory
    {
        IDialogService GetDialogService();
    }
}
