/*
 * Device detail screen. After the view model is set, it loads the layout, adds a secondary action
 * bar with a back arrow, fills a tile grid bound to the view model, and adds a cloud button that
 * downloads beacon readings.
 */
using Android.Widget;
using Talvetix.IPS.Core.ViewModels;
using MvvmCross.Binding.Droid.Views;
using Android.Content.PM;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Hardware;
using Talvetix.IPS.Core;

namespace Talvetix.IPS.Droid.Views
{
    public class DeviceDetailView : BaseView
    {
        /// <summary>
        /// Uses "as", so it returns null when the view model is not a DeviceDetailViewModel.
        /// </summary>
        private DeviceDetailViewModel MyViewModel
        {
            get
            {
                return this.BaseViewModel as DeviceDetailViewModel;
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.DeviceDetailView);
            SetupSecondaryScreen("DeviceDetailViewModel.Title", BaseViewModel.CloseCommand);

            SetupTileGrid();
            SetupReadingsButton();
        }

        /// <summary>
        /// The adapter gets this activity's binding context, so each tile binds against the same
        /// view model.
        /// </summary>
        private void SetupTileGrid()
        {
            var tileGrid = FindViewById<MvxGridView>(Resource.Id.deviceTileGrid);
            var tileAdapter = new TileGridAdapter(this, (MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext)this.BindingContext);
            tileGrid.Adapter = tileAdapter;
        }

        /// <summary>
        /// The right image button shows the cloud icon, and each tap runs
        /// DownloadBeaconReadingsCommand.
        /// </summary>
        private void SetupReadingsButton()
        {
            (SetupRightMenuButton (Resource.Drawable.action_cloud)).Click += (e, ea) => {
                MyViewModel.DownloadBeaconReadingsCommand.Execute();
            };
        }
    }
}
