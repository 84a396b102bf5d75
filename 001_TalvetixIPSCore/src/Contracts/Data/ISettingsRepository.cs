namespace Talvetix.IPS.Core.Contracts.Data
{
    /// <summary>
    /// Key/value storage of the app's settings.
    /// </summary>
    public interface ISettingsRepository
    {
        bool AddOrUpdateValue<T>(string key, T value);
        void Clear();
        bool Contains(string key);
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));
        void Remove(string key);
    }
}
