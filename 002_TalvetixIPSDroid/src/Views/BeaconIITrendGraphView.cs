/*
 * Declares a portrait Beacon II trend graph activity that inherits all of BeaconTrendGraphView's
 * behaviour unchanged.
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
    [Activity(Label = "Beacon II Trend Graph View", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BeaconIITrendGraphView : BeaconTrendGraphView
    {
    }
}
