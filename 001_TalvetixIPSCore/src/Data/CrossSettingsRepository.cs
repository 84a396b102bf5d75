/*
 * Stores and reads key/value settings by forwarding each call, unchanged, to
 * CrossSettings.Current, the shared settings store of the Plugin.Settings library.
 */
using System;
using Plugin.Settings;
using Talvetix.IPS.Core.Contracts.Data;

namespace Talvetix.IPS.Core.Data
{
    /// <summary>
    /// Simple settings storage repository
    /// that uses the plugin settings to 
    /// store any settings
    /// </summary>
    public class CrossSettingsRepository : ISettingsRepository
    {

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            return CrossSettings.Current.AddOrUpdateValue(key, value);
        }

        public void Clear()
        {
            CrossSettings.Current.Clear();
        }

        public bool Contains(string key)
        {
            return CrossSettings.Current.Contains(key);
        }

        /// <summary>
        /// When the key is absent, defaultValue comes back, which is default(T) if the caller omits
        /// it.
        /// </summary>
        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            return CrossSettings.Current.GetValueOrDefault(key, defaultValue);
        }

        public void Remove(string key)
        {
            CrossSettings.Current.Remove(key);
        }
    }
}
