using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    /// <summary>
    /// Validates a SealBeacon.
    /// </summary>
    public interface ISealBeaconValidationService : IValidationService<SealBeacon>
    {
    }
}
