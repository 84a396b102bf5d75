/*
 * Ties the Beacon II detail screen's refresh to the activity lifecycle. Resume starts a refresh
 * unless one is already running or none was running at the last pause. Pause records whether a
 * refresh was running, and destroy turns auto refresh off.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Beacon II Detail", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BeaconIIDetailView : DeviceDetailView
    {
        BeaconIIDetailViewModel MyViewModel
        {
            get
            {
                return this.ViewModel as BeaconIIDetailViewModel;
            }
        }
        
        /// <summary>
        /// Starts true so that the first OnResume starts a refresh.
        /// </summary>
        private bool isRefreshWantedByUser = true;

        protected override void OnResume()
        {
            base.OnResume();

            if (MyViewModel.IsRefreshing == false && isRefreshWantedByUser)
            {
                MyViewModel.RefreshCommand.Execute();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // If a refresh is running at pause time, the flag is set so the next resume starts one
            // again, and RefreshCommand is executed once more now.
            if (MyViewModel.IsRefreshing == true)
            {
                isRefreshWantedByUser = true;
                MyViewModel.RefreshCommand.Execute();
            }
            else
            {
                isRefreshWantedByUser = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MyViewModel.IsAutoRefreshOn = false;
        }
    }
}
