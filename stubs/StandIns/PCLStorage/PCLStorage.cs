// Stand-in for PCLStorage 1.0 (namespace PCLStorage), which no registry serves.
// Works over System.IO. The local storage folder is the Personal folder, as on Android; on .NET on
// Linux that is $HOME/Documents (or XDG_DOCUMENTS_DIR), created here when missing because
// Environment.GetFolderPath(Personal) returns "" until it exists.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// What to do when the file or folder to create already exists.
    /// </summary>
    public enum CreationCollisionOption
    {
        GenerateUniqueName = 0,
        ReplaceExisting = 1,
        FailIfExists = 2,
        OpenIfExists = 3,
    }

    /// <summary>
    /// What a name in a folder refers to.
    /// </summary>
    public enum ExistenceCheckResult
    {
        NotFound = 0,
        FileExists = 1,
        FolderExists = 2,
    }

    /// <summary>
    /// How a file is opened.
    /// </summary>
    public enum FileAccess
    {
        Read = 0,
        ReadAndWrite = 1,
    }

    /// <summary>
    /// The device's file system.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// The app's local storage folder.
        /// </summary>
        IFolder LocalStorage { get; }
    }

    /// <summary>
    /// A folder; names passed to it may be relative paths (taken from the folder) or absolute.
    /// </summary>
    public interface IFolder
    {
        Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken));

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken));

        Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken));

        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken));
    }

    /// <summary>
    /// A file.
    /// </summary>
    public interface IFile
    {
        Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken));

        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken));
    }

    /// <summary>
    /// Access to the current file system.
    /// </summary>
    public static class FileSystem
    {
        private static readonly Lazy<IFileSystem> _current = new Lazy<IFileSystem>(() => new LocalFileSystem());

        /// <summary>
        /// The file system of this device.
        /// </summary>
        public static IFileSystem Current
        {
            get { return _current.Value; }
        }
    }

    /// <summary>
    /// The file system whose local storage is the Personal folder.
    /// </summary>
    internal sealed class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                if (!string.IsNullOrEmpty(path))
                {
                    Directory.CreateDirectory(path);
                }

                return new LocalFolder(path);
            }
        }
    }

    /// <summary>
    /// A folder on disk.
    /// </summary>
    internal sealed class LocalFolder : IFolder
    {
        private readonly string _path;

        public LocalFolder(string path)
        {
            _path = path;
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var fullPath = Combine(name);
            if (File.Exists(fullPath))
            {
                return Task.FromResult(ExistenceCheckResult.FileExists);
            }

            if (Directory.Exists(fullPath))
            {
                return Task.FromResult(ExistenceCheckResult.FolderExists);
            }

            return Task.FromResult(ExistenceCheckResult.NotFound);
        }

        /// <summary>
        /// ReplaceExisting empties a file that exists; OpenIfExists, the other option the app
        /// uses, keeps it.
        /// </summary>
        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var fullPath = Combine(desiredName);
            using (new FileStream(fullPath, option == CreationCollisionOption.ReplaceExisting ? FileMode.Create : FileMode.OpenOrCreate))
            {
            }

            return Task.FromResult<IFile>(new LocalFile(fullPath));
        }

        public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var fullPath = Combine(name);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("File does not exist: " + fullPath, fullPath);
            }

            return Task.FromResult<IFile>(new LocalFile(fullPath));
        }

        /// <summary>
        /// The app creates folders with OpenIfExists only: an existing folder is kept.
        /// </summary>
        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var fullPath = Combine(desiredName);
            Directory.CreateDirectory(fullPath);
            return Task.FromResult<IFolder>(new LocalFolder(fullPath));
        }

        private string Combine(string name)
        {
            return System.IO.Path.Combine(_path, name);
        }
    }

    /// <summary>
    /// A file on disk.
    /// </summary>
    internal sealed class LocalFile : IFile
    {
        private readonly string _path;

        public LocalFile(string path)
        {
            _path = path;
        }

        public Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            File.Delete(_path);
            return Task.CompletedTask;
        }

        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            Stream stream;
            switch (fileAccess)
            {
                case FileAccess.Read:
                    stream = new FileStream(_path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
                    break;
                case FileAccess.ReadAndWrite:
                    stream = new FileStream(_path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.None);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fileAccess));
            }

            return Task.FromResult(stream);
        }
    }
}
