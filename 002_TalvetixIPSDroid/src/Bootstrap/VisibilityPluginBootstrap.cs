using MvvmCross.Platform.Plugins;

namespace Talvetix.IPS.Droid.Bootstrap
{
    /// <summary>
    /// Bootstrap action that makes MvvmCross load the Visibility plugin at startup.
    /// </summary>
    public class VisibilityPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
    {
    }
}
