// Part of DroidHost, the stand-in for the Android platform: the app's version, which on a phone
// comes from the package manifest, here from DroidHost's own assembly version.
using System.Reflection;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.DroidHost
{
    /// <summary>
    /// Release version and build number of the running program.
    /// </summary>
    public class ConsoleAppVersionService : IAppVersionService
    {
        private static readonly System.Version _version = typeof(ConsoleAppVersionService).Assembly.GetName().Version;

        public string ReleaseVersion
        {
            get { return _version.ToString(3); }
        }

        public string BuildNumber
        {
            get { return _version.Revision.ToString(); }
        }
    }
}
