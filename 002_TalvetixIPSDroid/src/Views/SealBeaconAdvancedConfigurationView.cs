/*
 * Shows the Seal Beacon advanced configuration form in portrait, loading its layout and a titled
 * secondary-screen header. AdjustPan pans the window so the focused field stays visible above the
 * soft keyboard.
 */
namespace Talvetix.IPS.Droid.Views
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;

    using MvvmCross.Binding.Droid.BindingContext;

    using Talvetix.IPS.Core.ViewModels;

    using MvvmCross.Droid.Platform;

    [Activity(Label = "Seal Beacon Advanced Configuration", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class SealBeaconAdvancedConfigurationView : BaseView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.SealBeaconAdvancedConfigurationLayout);

            this.SetupSecondaryScreen("SealBeaconAdvancedConfigViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
