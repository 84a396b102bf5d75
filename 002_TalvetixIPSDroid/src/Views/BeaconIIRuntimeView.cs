/*
 * Shows the Beacon II runtime screen. After the view model is set, it loads its layout and sets up
 * a secondary screen with a title key and the view model's CloseCommand.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Beacon II Runtime", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BeaconIIRuntimeView : BaseView
    {
        /// <summary>
        /// Called when [view model set].
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            this.SetContentView(Resource.Layout.BeaconIIRuntimeView);
            SetupSecondaryScreen("BeaconIIRuntimeViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
