/*
 * Portrait liquid-presence screen. Once the view model is set, it loads its layout and a secondary
 * action bar whose back arrow runs CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Liquid Presence", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SealBeaconPresenceView : BaseView
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.SealBeaconPresenceView);
            SetupSecondaryScreen("SealBeaconPresenceViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
