using MvvmCross.Platform;
using Talvetix.IPS.Core;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// Registers the app's services the way the app's start does.
    /// </summary>
    public static class AppFixture
    {
        public static void InitializeApp()
        {
            Mvx.ClearAll();
            new DroidApp().Initialize();
        }

        public static string Text(string key)
        {
            return Talvetix.IPS.Localization.Strings.ResourceManager.GetString(key);
        }
    }
}
