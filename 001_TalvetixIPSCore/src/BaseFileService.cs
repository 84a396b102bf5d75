/*
 * Gives file access inside a folder of PCLStorage local storage whose base path a subclass
 * supplies. Each public operation checks that BasePath is set and joins the file name onto it. It
 * creates any missing parent folder, then checks, deletes or opens the file.
 */
using Talvetix.IPS.Core.Contracts.Services;
using PCLStorage;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core
{
    public abstract class BaseFileService : IFileService
    {
        public BaseFileService()
        {
        }

        #region IFileService implementation

        public async Task<bool> CheckFileExists(string fileName, CancellationToken token)
        {
            VerifyBasePath();

            var path = await NormalizePath(fileName);
            var res = await FileSystem.Current.LocalStorage.CheckExistsAsync(path, token);

            // Only FileExists counts, so a folder at that path returns false.
            return res == ExistenceCheckResult.FileExists;
        }

        public async Task DeleteFile(string fileName, CancellationToken token)
        {
            VerifyBasePath();

            // Deleting also goes through NormalizePath, so a missing parent folder is created
            // before the delete is attempted.
            var path = await NormalizePath(fileName);
            var file = await FileSystem.Current.LocalStorage.GetFileAsync(path, token);
            await file.DeleteAsync(token);
        }

        public async Task<Stream> OpenFile(string fileName, PCLStorage.FileAccess fileAccess, CreationCollisionOption createOptions, CancellationToken token)
        {
            VerifyBasePath();

            var path = await NormalizePath(fileName);
            // createOptions decides what happens when the file already exists, for example
            // OpenIfExists keeps the file and its content.
            var file = await FileSystem.Current.LocalStorage.CreateFileAsync(path, createOptions, token);
            return await file.OpenAsync(fileAccess, token);
        }

        #endregion

        public abstract string BasePath { get; }

        private async Task<string> NormalizePath(string fileName)
        {
            VerifyBasePath();

            var storage = FileSystem.Current.LocalStorage;

            // Example: BasePath "data" and "logs/a.txt" give "data/logs/a.txt" with target folder
            // "data/logs". A rooted fileName replaces BasePath entirely, as Path.Combine does.
            var finalPath = Path.Combine(BasePath, fileName);
            var targetDirectory = Path.GetDirectoryName(finalPath);

            // OpenIfExists lets folder creation succeed even if the folder appears between the
            // check and the create.
            if (await storage.CheckExistsAsync(targetDirectory) != ExistenceCheckResult.FolderExists)
                await storage.CreateFolderAsync(targetDirectory, CreationCollisionOption.OpenIfExists);

            return finalPath;
        }

        private void VerifyBasePath()
        {
            var storage = FileSystem.Current.LocalStorage;

            // A base path of only whitespace also counts as unset.
            if (string.IsNullOrWhiteSpace(BasePath))
                throw new ArgumentNullException(string.Format("File {0} not set", BasePath));
        }

    }
}
