/*
 * Portrait pair-device screen, kept out of the back stack with NoHistory and opened with the
 * keyboard hidden. It builds its layout in OnCreate and shows a title with no back arrow, since no
 * command is passed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Talvetix.IPS.Droid.Views;

namespace Talvetix.IPS.Droid.Views
{
    [Activity (Label = "Pair Device", NoHistory = true, WindowSoftInputMode = Android.Views.SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]					
	public class PairDeviceView : BaseView
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.PairDeviceView);
            SetupSecondaryScreen("PairDeviceViewModel.Title");
        }
    }
}
