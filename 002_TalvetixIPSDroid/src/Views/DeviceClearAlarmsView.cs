/*
 * Portrait activity for clearing a device's alarms; once its view model is set it inflates its
 * layout and sets up the secondary screen with its title key and CloseCommand.
 */
using Android.App;
using Android.Content.PM;

namespace Talvetix.IPS.Droid.Views
{
	[Activity(Label = "Beacon Clear Alarms", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DeviceClearAlarmsView : BaseView
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			this.SetContentView(Resource.Layout.device_clear_alarms_view);

			SetupSecondaryScreen("DeviceClearAlarmsViewModel.Title", BaseViewModel.CloseCommand);
		}
	}
}
