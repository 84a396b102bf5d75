/*
 * Declares the app's launcher activity, which shows the SplashScreen layout while the MvvmCross
 * splash base class runs startup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Plugins.Visibility;
using PCLStorage;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core.Services.Visibility;
using Talvetix.IPS.Core;
using Talvetix.IPS.Droid;

namespace MyTrains.Droid
{
    /// <summary>
    /// NoHistory keeps the splash out of the back stack once it moves on, and listing orientation
    /// and screen size changes makes the activity handle them without being recreated.
    /// </summary>
    [Activity(
        Label = "IPS Mobile",
        MainLauncher = true,
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
