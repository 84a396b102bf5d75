// Stand-in for Xam.Plugins.Settings 2.x (namespaces Plugin.Settings and
// Plugin.Settings.Abstractions), which no registry serves.
// Values live in memory and in Settings.json in the Personal folder (on .NET on Linux
// $HOME/Documents, or XDG_DOCUMENTS_DIR; created when missing), written on each change and read
// on first use, so they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// A store of app settings by key.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Stores value under key; a null value removes the key. Returns true when the stored
        /// value changed.
        /// </summary>
        bool AddOrUpdateValue<T>(string key, T value);

        /// <summary>
        /// The value stored under key as T, or defaultValue when there is none.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool Contains(string key);

        void Remove(string key);

        void Clear();
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// Access to the app's settings.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// The settings of this app.
        /// </summary>
        public static ISettings Current
        {
            get { return _current.Value; }
        }
    }

    /// <summary>
    /// Settings kept as JSON values in a dictionary, saved to Settings.json in the Personal folder.
    /// </summary>
    internal sealed class FileSettings : ISettings
    {
        private const string FileName = "Settings.json";

        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            WriteIndented = true,
        };

        private readonly object _lock = new object();
        private Dictionary<string, JsonElement> _values;
        private string _filePath;

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            if (value == null)
            {
                lock (_lock)
                {
                    EnsureLoaded();
                    if (!_values.Remove(key))
                    {
                        return false;
                    }

                    Save();
                    return true;
                }
            }

            var element = JsonSerializer.SerializeToElement(value, value.GetType(), _jsonOptions);
            lock (_lock)
            {
                EnsureLoaded();
                if (_values.TryGetValue(key, out var stored) && JsonElement.DeepEquals(stored, element))
                {
                    return false;
                }

                _values[key] = element;
                Save();
                return true;
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            JsonElement stored;
            lock (_lock)
            {
                EnsureLoaded();
                if (!_values.TryGetValue(key, out stored))
                {
                    return defaultValue;
                }
            }

            return stored.Deserialize<T>(_jsonOptions);
        }

        public bool Contains(string key)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return _values.ContainsKey(key);
            }
        }

        public void Remove(string key)
        {
            lock (_lock)
            {
                EnsureLoaded();
                if (_values.Remove(key))
                {
                    Save();
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                EnsureLoaded();
                _values.Clear();
                Save();
            }
        }

        /// <summary>
        /// Reads Settings.json on first use; without the file the settings start empty.
        /// </summary>
        private void EnsureLoaded()
        {
            if (_values != null)
            {
                return;
            }

            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            _filePath = Path.Combine(folder, FileName);
            _values = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
            if (!File.Exists(_filePath))
            {
                return;
            }

            _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_filePath), _jsonOptions);
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllText(_filePath, JsonSerializer.Serialize(_values, _jsonOptions));
        }
    }
}
