/*
 * Hosts the login screen: once the view model is set, it loads the login layout and a titled
 * secondary-screen header whose close button runs the base close command.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Talvetix.IPS.Core.ViewModels;

using MvvmCross.Binding.Droid.BindingContext;

namespace Talvetix.IPS.Droid.Views
{
    /// <summary>
    /// NoHistory drops the activity from the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "Login View", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class LoginView : BaseView
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            this.SetContentView(Resource.Layout.LoginView);

            this.SetupSecondaryScreen("LoginViewModel.Title", BaseViewModel.CloseCommand);
        }
    }
}
