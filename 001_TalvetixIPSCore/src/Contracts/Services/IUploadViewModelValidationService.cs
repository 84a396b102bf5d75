using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Core.Contracts.Services
{
    /// <summary>
    /// Validates a UploadViewModel.
    /// </summary>
    public interface IUploadViewModelValidationService : IValidationService<UploadViewModel>
    {
    }
}
