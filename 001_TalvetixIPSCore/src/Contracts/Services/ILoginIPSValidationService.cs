using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    /// <summary>
    /// Validates a LoginIPS.
    /// </summary>
    public interface ILoginIPSValidationService : IValidationService<LoginIPS>
    {
    }
}
