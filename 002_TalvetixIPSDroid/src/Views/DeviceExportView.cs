/*
 * Portrait export activity. Once its view model is set, it shows its layout as a secondary screen
 * with CloseCommand, and a returning readings share tells the view model that sharing is complete.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Droid.Views
{
	/// <summary>
	/// Export screen; it waits for the result of a share activity started with request code ShareActionCode.ShareReadings.
	/// </summary>
	[Activity(Label = "Beacon Export", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DeviceExportView : BaseView
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			this.SetContentView(Resource.Layout.device_export_view);

			SetupSecondaryScreen("DeviceExportViewModel.Title", BaseViewModel.CloseCommand);
		}

		protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Results with any other request code are ignored, including by the base class;
			// resultCode is not checked, so a cancelled share also completes.
			if (requestCode == AppConfiguration.ShareActionCode.ShareReadings)
			{
				base.OnActivityResult(requestCode, resultCode, data);
				await ((DeviceExportViewModel)ViewModel).SharingComplete();
			}
		}
    }
}
