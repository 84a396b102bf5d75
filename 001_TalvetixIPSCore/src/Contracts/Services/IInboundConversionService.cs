/*
 * Converts an incoming BeaconII or SealBeacon, returning a beacon of the same type.
 */
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IInboundConversionService
    {
        BeaconII ConvertBeacon(BeaconII source);
        SealBeacon ConvertBeacon(SealBeacon source);
    }
}
