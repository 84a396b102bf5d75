/*
 * iOS application: after the shared registrations it installs a start object. On launch, the start
 * object checks, in the same order as the Android start, whether an upgrade is required, whether
 * the license was accepted and whether the tutorial was viewed. It shows the first screen that
 * applies, or the device list otherwise.
 */
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.ViewModels;
using Mvx = MvvmCross.Platform.Mvx;
using MvxNavigatingObject = MvvmCross.Core.ViewModels.MvxNavigatingObject;
using IMvxAppStart = MvvmCross.Core.ViewModels.IMvxAppStart;

namespace Talvetix.IPS.Core
{
	public class iOSApp : BaseApp
	{
		public override void Initialize(){
			base.Initialize ();

			RegisterAppStart (new iOSAppStart ());

		}
	}

	public class iOSAppStart : MvxNavigatingObject, IMvxAppStart
	{
		#region IMvxAppStart implementation

		public void Start (object hint = null)
		{
            var settingsService = Mvx.Resolve<Core.Contracts.Services.ISettingsService>();

            // The upgrade check comes first, so the upgrade screen wins over the license and
            // tutorial screens.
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
