/*
 * Android application: after the shared registrations it installs a start object. On launch, the
 * start object opens the first screen that applies: upgrade if one is required, otherwise the
 * license agreement if not accepted, otherwise the tutorial if not viewed, otherwise the device
 * list.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Core
{
	public class DroidApp : BaseApp
	{
		public override void Initialize(){
			base.Initialize ();

			RegisterAppStart (new DroidAppStart ());

		}
	}

	public class DroidAppStart : MvxNavigatingObject, IMvxAppStart
	{
		#region IMvxAppStart implementation

		public void Start (object hint = null)
		{
            var settingsService = Mvx.Resolve<Core.Contracts.Services.ISettingsService>();

            // The upgrade check comes first, so an upgrade screen takes precedence even when the
            // license is not yet accepted.
            if(Mvx.Resolve<Core.Contracts.Services.IUpgradeAppVersionService>().IsUpgradeRequired())
            {
                ShowViewModel<UpgradeViewModel>();
            }
            else if (!settingsService.EulaAccepted)
            {
                ShowViewModel<EulaViewModel>();
            }
            else if (!settingsService.ViewedTutorial)
            {
                ShowViewModel<TutorialViewModel>();
            }
            else
            {
                ShowViewModel<DeviceListViewModel>();
            }


        }

        #endregion
    }
}
