/*
 * Hosts the upload screen: after the base class handles the view model, it loads the upload layout
 * and a secondary-screen header titled by a localized key and wired to the base close command.
 */
namespace Talvetix.IPS.Droid.Views
{
    using Android.App;
    using Android.Graphics;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using Talvetix.IPS.Core.ViewModels;

    [Activity(Label = "Upload View", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UploadView : BaseView
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.UploadView);

            this.SetupSecondaryScreen("UploadViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
