/*
 * Shows the license agreement screen with the logo and a tappable link to the agreement URL
 * supplied by the view model.
 */
namespace Talvetix.IPS.Droid.Views
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Text.Method;
    using Android.Widget;

    using Talvetix.IPS.Core.ViewModels;

    using MvvmCross.Droid.Platform;

    [Activity(Label = "EulaView", ScreenOrientation = ScreenOrientation.Portrait)]

    public class EulaView : BaseView
    {
        private TextView _textView;

        private EulaViewModel myViewModel
        {
            get
            {
                return this.BaseViewModel as EulaViewModel;
            }
        }

        protected override void OnViewModelSet()
        {
            // Makes sure the MvvmCross setup singleton exists and is initialized before the base
            // class handles the view model.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(this).EnsureInitialized();
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.EulaView);

            this.SetupLogo();

            /* register linktext to view */
            string url = this.myViewModel.EulaUrl;
            string text = this.GetText("EulaViewModel.Link");

            this._textView = this.FindViewById<TextView>(Resource.Id.linkTextView);

            // The URL and the localized link text are wrapped in an HTML anchor.
            // LinkMovementMethod below makes the rendered link respond to taps.
            this._textView.TextFormatted = Android.Text.Html.FromHtml("<a href=\"" + url + "\">" + text + "</a>");
   
            this._textView.MovementMethod = LinkMovementMethod.Instance;
        }
    }
}
