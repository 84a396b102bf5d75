using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    /// <summary>
    /// Validates a BeaconII.
    /// </summary>
    public interface IBeaconIIValidationService : IValidationService<BeaconII>
    {
    }
}
