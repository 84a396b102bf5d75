/*
 * Runs a Bluetooth test against one radio id, returning a bool result and exposing BLECounter
 * statistics.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IBLEIntegrationService
    {
        BLECounter Stats { get; set; }
        List<BLECounter> AllStats { get; }
        Task<bool> RunTest(string radioId, CancellationToken token);
    }
}
