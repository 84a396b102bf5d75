/*
 * Declares three ways to get an IBLESession asynchronously: with no target, for a Tam, or for a
 * BaseDevice, each with an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Factories
{
    public interface IBLESessionFactory
    {
        Task<IBLESession> GetSession(CancellationToken token = default(CancellationToken));
        Task<IBLESession> GetSession(Tam tam, CancellationToken token = default(CancellationToken));
        Task<IBLESession> GetSession(BaseDevice device, CancellationToken token = default(CancellationToken));
    }
}
