/*
 * Portrait activity for a device's stored alarms. Once its view model is set, it inflates its
 * layout, sets up the secondary screen with a title key and CloseCommand, and adds a trash button
 * that runs DeleteAlarmsCommand.
 */
using Android.App;
using Android.Content.PM;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Droid.Views
{
	[Activity(Label = "Stored Alarms", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DeviceAlarmView : BaseView
	{
		/// <summary>
		/// Null if the bound view model is of another type.
		/// </summary>
		private DeviceAlarmViewModel MyViewModel => BaseViewModel as DeviceAlarmViewModel;

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			this.SetContentView(Resource.Layout.device_alarm_view);

			SetupSecondaryScreen("DeviceStoredAlarmsViewModel.DeleteActionTitle", BaseViewModel.CloseCommand);
			SetupDeleteStoredAlarmsButton();
		}

		private void SetupDeleteStoredAlarmsButton()
		{
			var trashButton = SetupRightMenuButton(Resource.Drawable.ic_trash);
			trashButton.Click += (o, e) => MyViewModel.DeleteAlarmsCommand.Execute();
		}
	}
}
