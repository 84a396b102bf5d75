/*
 * Reports this app's version by asking the Android package manager for the app's own package info
 * on every property read, with no caching. ReleaseVersion returns the version name and BuildNumber
 * returns the integer version code as text.
 */
namespace Talvetix.IPS.Droid.Services
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;

    using Talvetix.IPS.Core.Contracts.Services;

    public class AppVersionService : IAppVersionService
    {
        public AppVersionService()
        {

        }

        public string ReleaseVersion
        {
            get
            {
                Context context = Application.Context;
                // Flags value 0 asks for the basic package info, which already carries both
                // version fields.
                var version = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                return version.VersionName;
            }
        }

        public string BuildNumber
        {
            get
            {
                Context context = Application.Context;
                PackageInfo version = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                return version.VersionCode.ToString();
            }
        }
    }
}
