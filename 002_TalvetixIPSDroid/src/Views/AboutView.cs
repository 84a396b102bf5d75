/*
 * Shows the About page in portrait with a secondary-screen header titled by the "Tile.About" key
 * and wired to the base view model's close command.
 */
namespace Talvetix.IPS.Droid.Views
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Widget;

    using Talvetix.IPS.Core.ViewModels;

    [Activity(Label = "About", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutView : BaseView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.AboutPage);
            this.SetupSecondaryScreen("Tile.About", BaseViewModel.CloseCommand);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// The cast throws if the bound view model is not an AboutViewModel.
        /// </summary>
        private AboutViewModel MyViewModel
        {
            get
            {
                return (AboutViewModel)this.ViewModel;
            }
        }
    }
}
