/*
 * Activity with no members of its own; all of its behaviour comes from BaseView.
 */
namespace Talvetix.IPS.Droid.Views
{
    public class BeaconConfigurationView : BaseView
    {
    }
}
