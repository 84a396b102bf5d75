/*
 * Shows the agreement page, whose URL comes from the environment service at construction. When the
 * user accepts, it records acceptance in settings and moves on to the tutorial.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using MvvmCross.Core.ViewModels;
using System;

namespace Talvetix.IPS.Core.ViewModels
{
    public class EulaViewModel : BaseViewModel
    {
        readonly ISettingsService _settings;

        public EulaViewModel(ISettingsService settings,IEnvironmentService environment)
        {
            _settings = settings;
            // The URL is read once here. Any later change must go through the EulaUrl setter,
            // which raises the change notification.
            _eulaUrl = environment.GetIPSEulaURL();
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        private string _eulaUrl;
        public string EulaUrl
        {
            get { return _eulaUrl; }
            set { SetProperty(ref _eulaUrl, value,  nameof(EulaUrl)); }
        }

        public MvxCommand AcceptCommand
        {
            get
            {
                return new MvxCommand(
                    () =>
                    {
                        // Acceptance is stored before navigating, so the settings flag is already
                        // true when the tutorial view model is shown.
                        _settings.EulaAccepted = true;
                        ShowViewModel<TutorialViewModel>();
                    });
            }
        }
    }
}
