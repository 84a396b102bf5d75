/*
 * Supplies the base path for file storage as the .NET Personal special folder; all other behavior
 * comes from the base file service.
 */
namespace Talvetix.IPS.Droid.Services
{
    using System;

    using Talvetix.IPS.Core;

    public class FileService : BaseFileService
    {
        public FileService()
        {
        }

        public override string BasePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }
    }
}
