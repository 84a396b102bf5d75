/*
 * Displays the upgrade screen in portrait by loading its layout and then setting up the logo; it
 * adds no other behavior.
 */
namespace Talvetix.IPS.Droid.Views
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Text.Style;
    using Android.Widget;

    using Talvetix.IPS.Core.ViewModels;

    [Activity(Label = "UpgradeView", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpgradeView : BaseView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.UpgradeView);
           
            this.SetupLogo();
        }
    }
}
