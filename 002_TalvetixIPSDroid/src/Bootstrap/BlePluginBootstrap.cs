using MvvmCross.Platform.Plugins;

namespace Talvetix.IPS.Droid.Bootstrap
{
    /// <summary>
    /// Bootstrap action that makes MvvmCross load the BLE plugin at startup.
    /// </summary>
    public class BlePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.BLE.PluginLoader>
    {
    }
}
