/*
 * Declares a portrait Seal Beacon trend graph activity that reuses BeaconTrendGraphView unchanged,
 * including its graph setup and share button.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Seal Beacon Trend Graph View", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SealBeaconTrendGraphView : BeaconTrendGraphView
    {
    }
}
