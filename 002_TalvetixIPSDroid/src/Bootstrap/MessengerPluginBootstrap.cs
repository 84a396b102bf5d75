using MvvmCross.Platform.Plugins;

namespace Talvetix.IPS.Droid.Bootstrap
{
    /// <summary>
    /// Bootstrap action that makes MvvmCross load the Messenger plugin at startup.
    /// </summary>
    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }
}
