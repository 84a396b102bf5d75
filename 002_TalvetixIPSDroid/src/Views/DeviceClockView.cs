/*
 * Portrait beacon clock screen. Once the view model is set, it loads its layout and a secondary
 * action bar whose back arrow runs CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Beacon Clock", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeviceClockView : BaseView
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.DeviceClockView);
            SetupSecondaryScreen("DeviceClockViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
