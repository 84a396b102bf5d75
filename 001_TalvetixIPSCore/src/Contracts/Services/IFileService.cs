/*
 * Gives file access under BasePath using PCLStorage options. It opens a stream with an access mode
 * and a collision rule, checks whether a file exists, and deletes files. Every call can be
 * cancelled.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using PCLStorage;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IFileService
    {
        string BasePath { get; }
        Task<Stream> OpenFile(string fileName, PCLStorage.FileAccess fileAccess, CreationCollisionOption createOptions, CancellationToken token);
        Task<bool> CheckFileExists(string fileName, CancellationToken token);
        Task DeleteFile(string fileName, CancellationToken token);
    }
}
