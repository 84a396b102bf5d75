/*
 * Shows dialogs asynchronously from a DialogConfiguration, with a separate Bluetooth variant.
 */
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IDialogService
    {
        Task ShowDialog(DialogConfiguration configuration);
        Task ShowBLEDialog(DialogConfiguration configuration);

    }
}
