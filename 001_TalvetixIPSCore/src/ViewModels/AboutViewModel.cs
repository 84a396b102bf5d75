/*
 * Builds display text for an about screen: a version line from the injected version service plus
 * the current environment name, and a support link as an HTML mailto anchor. Start runs the base
 * start and then the shared reload.
 */
using MvvmCross.Core.ViewModels;
using System;
using Talvetix.IPS.Core.Contracts;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        readonly IAppVersionService _appVersion;

        public AboutViewModel(IAppVersionService appVersion)
        {
            _appVersion = appVersion;
        }

        // This syntax uses string interpolation to build the app version string. 
        public string AppVersionNumber
        {
            get
            {
                 return $"{_appVersion.ReleaseVersion} ({_appVersion.BuildNumber}) {AppConfiguration.Environment.Name}";
            }
        }

        public string EMailSupport
        {
            get
            {
                // The repeated {0} placeholder puts the same address in both the mailto target and
                // the visible link text.
                return string.Format("<a href=\"mailto:{0}\">{0}</a>", "appsupport@example.com");
            }
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }
    }
}
