/*
 * Shares a SharedFile asynchronously, either as a graph or as a plain file.
 */
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Widgets;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core
{
    public interface ISharingService
    {
        Task SendGraph(SharedFile fileToShare);
        Task SendFile(SharedFile fileToShare);
    }
}
