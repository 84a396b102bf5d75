using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    /// <summary>
    /// Validates a PairBeacon.
    /// </summary>
    public interface IPairBeaconValidationService : IValidationService<PairBeacon>
    {
    }
}
