/*
 * Shows the Seal Beacon configuration screen. After the view model is set, it loads the layout and
 * sets up a secondary screen with the title alone while pairing, or with CancelCommand as well
 * otherwise. Back is routed to CancelCommand instead of the default behaviour.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core;
using Talvetix.IPS.Droid.Filters;
using MvvmCross.Binding.BindingContext;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Seal Beacon Configuration", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SealBeaconConfigurationView : BeaconConfigurationView
    {
        protected SealBeaconConfigurationViewModel MyViewModel
        {
            get
            {
                // Null when the bound view model is of another type.
                return this.ViewModel as SealBeaconConfigurationViewModel;
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            this.SetContentView(Resource.Layout.SealBeaconConfigurationView);

            if (MyViewModel.IsPairing)
                SetupSecondaryScreen("SealBeaconConfigurationViewModel.Title");
            else
                SetupSecondaryScreen("SealBeaconConfigurationViewModel.Title", MyViewModel.CancelCommand);
        }

        /// <summary>
        /// With no base call, pressing back does only what CancelCommand does.
        /// </summary>
        public override void OnBackPressed()
        {
            MyViewModel.CancelCommand.Execute();
        }
    }
}
