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
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The folder path is empty (is HOME set?).", nameof(path));
            }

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

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            EnsureFolderExists();
            var fullPath = Combine(desiredName);

            if (File.Exists(fullPath))
            {
                switch (option)
                {
                    case CreationCollisionOption.OpenIfExists:
                        return Task.FromResult<IFile>(new LocalFile(fullPath));
                    case CreationCollisionOption.ReplaceExisting:
                        File.WriteAllBytes(fullPath, Array.Empty<byte>());
                        return Task.FromResult<IFile>(new LocalFile(fullPath));
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException("File already exists: " + fullPath);
                    case CreationCollisionOption.GenerateUniqueName:
                        fullPath = UniqueName(fullPath);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(option));
                }
            }

            using (new FileStream(fullPath, FileMode.CreateNew, System.IO.FileAccess.ReadWrite))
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

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            EnsureFolderExists();
            var fullPath = Combine(desiredName);

            if (Directory.Exists(fullPath))
            {
                switch (option)
                {
                    case CreationCollisionOption.OpenIfExists:
                        return Task.FromResult<IFolder>(new LocalFolder(fullPath));
                    case CreationCollisionOption.ReplaceExisting:
                        Directory.Delete(fullPath, true);
                        break;
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException("Folder already exists: " + fullPath);
                    case CreationCollisionOption.GenerateUniqueName:
                        fullPath = UniqueName(fullPath);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(option));
                }
            }

            Directory.CreateDirectory(fullPath);
            return Task.FromResult<IFolder>(new LocalFolder(fullPath));
        }

        private string Combine(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return System.IO.Path.Combine(_path, name);
        }

        private void EnsureFolderExists()
        {
            if (!Directory.Exists(_path))
            {
                throw new DirectoryNotFoundException("Folder does not exist: " + _path);
            }
        }

        /// <summary>
        /// "a.txt" becomes "a (2).txt", "a (3).txt", ... until the name is free.
        /// </summary>
        private static string UniqueName(string fullPath)
        {
            var directory = System.IO.Path.GetDirectoryName(fullPath);
            var name = System.IO.Path.GetFileNameWithoutExtension(fullPath);
            var extension = System.IO.Path.GetExtension(fullPath);
            for (int number = 2; ; number++)
            {
                var candidate = System.IO.Path.Combine(directory, name + " (" + number + ")" + extension);
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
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
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException("File does not exist: " + _path, _path);
            }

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
