/*
 * Declares a portrait Seal Beacon detail activity whose behaviour is all inherited from
 * DeviceDetailView.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Seal Beacon Detail", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SealBeaconDetailView : DeviceDetailView
    {
    }
}
