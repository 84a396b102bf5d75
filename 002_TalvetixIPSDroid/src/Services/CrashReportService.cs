/*
 * Starts crash reporting by registering the crash manager with the app context and the key from
 * the environment configuration. The nested listener makes crashes upload automatically without
 * prompting the user.
 */
namespace Talvetix.IPS.Droid.Services
{
    using Android.Content;

    using Talvetix.IPS.Core;
    using Talvetix.IPS.Core.Contracts.Services;

    using HockeyApp.Android;

    public class CrashReportService : ICrashReportService
    {
        public void Start(Context applicationContext, IEnvironmentConfiguration configuration)
        {
            CrashManager.Register(applicationContext, configuration.CrashReportingKey, new CrashReportSettings());
        }

        private class CrashReportSettings : CrashManagerListener
        {
            public override bool ShouldAutoUploadCrashes()
            {
                return true;
            }
        }
    }
}
