using MvvmCross.Platform.Plugins;

namespace Talvetix.IPS.Droid.Bootstrap
{
    /// <summary>
    /// Bootstrap action that makes MvvmCross load the ResxLocalization plugin at startup.
    /// </summary>
    public class ResxLocalizationPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.ResxLocalization.PluginLoader>
    {
    }
}
