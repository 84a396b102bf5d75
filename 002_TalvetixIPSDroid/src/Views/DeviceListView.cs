/*
 * Portrait home screen that lists devices. After the view model is set, it loads the layout, sets
 * up the action bar with the title, menu button and drawer menu, asks for runtime permissions, and
 * attaches a bound adapter to the device list.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Talvetix.IPS.Core.ViewModels;
using MvvmCross.Binding.Droid.Views;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "IPS Mobile", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeviceListView : BaseView
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.DeviceListView);
            SetupSecondaryScreen("HomeViewModel.Title", BaseViewModel.CloseCommand);
            SetupMainScreen("HomeViewModel.Title");

            GetUsesPermissions();
            SetupDeviceList();
        }

        /// <summary>
        /// The adapter receives this activity's binding context so list rows bind against the same
        /// view model.
        /// </summary>
        private void SetupDeviceList()
        {
            var deviceList = FindViewById<MvxListView>(Resource.Id.deviceListView);

            var deviceListAdapter = new DeviceListAdapter(this, (MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext)this.BindingContext);
            deviceList.Adapter = deviceListAdapter;
        }

        private DeviceListViewModel MyViewModel
        {
            get { return (DeviceListViewModel)this.ViewModel; }
        }

        /// <summary>
        /// On API 23 and later, location and storage permissions must be requested at runtime;
        /// below 23 they are granted at install. The request uses request code 0.
        /// </summary>
        private void GetUsesPermissions()
        {
            if ( (int)Build.VERSION.SdkInt >= 23 )
            {
                string[] permissions = { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
                ActivityCompat.RequestPermissions(this, permissions, 0);
            }
        }
    }
}
