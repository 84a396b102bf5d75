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
        /// The value stored under key as T, or defaultValue when there is none (or it does not
        /// read as a T).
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
            CheckKey(key);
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
            CheckKey(key);
            JsonElement stored;
            lock (_lock)
            {
                EnsureLoaded();
                if (!_values.TryGetValue(key, out stored))
                {
                    return defaultValue;
                }
            }

            try
            {
                return stored.Deserialize<T>(_jsonOptions);
            }
            catch (Exception ex) when (ex is JsonException || ex is NotSupportedException || ex is InvalidOperationException)
            {
                return ConvertPrimitive(stored, defaultValue);
            }
        }

        public bool Contains(string key)
        {
            CheckKey(key);
            lock (_lock)
            {
                EnsureLoaded();
                return _values.ContainsKey(key);
            }
        }

        public void Remove(string key)
        {
            CheckKey(key);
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

        private static void CheckKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The settings key must not be empty.", nameof(key));
            }
        }

        /// <summary>
        /// A stored number, bool or string read as another primitive type (e.g. a stored 2.0 read
        /// as int); defaultValue when that does not work either.
        /// </summary>
        private static T ConvertPrimitive<T>(JsonElement stored, T defaultValue)
        {
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object raw;
            switch (stored.ValueKind)
            {
                case JsonValueKind.Number:
                    raw = stored.GetDouble();
                    break;
                case JsonValueKind.String:
                    raw = stored.GetString();
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    raw = stored.GetBoolean();
                    break;
                default:
                    return defaultValue;
            }

            try
            {
                if (target.IsEnum)
                {
                    return raw is string name
                        ? (T)Enum.Parse(target, name, true)
                        : (T)Enum.ToObject(target, Convert.ToInt64(raw, System.Globalization.CultureInfo.InvariantCulture));
                }

                return (T)Convert.ChangeType(raw, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reads Settings.json on first use; a missing or unreadable file starts empty.
        /// </summary>
        private void EnsureLoaded()
        {
            if (_values != null)
            {
                return;
            }

            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            if (string.IsNullOrEmpty(folder))
            {
                throw new InvalidOperationException("Settings: there is no Personal folder (is HOME set?).");
            }

            _filePath = Path.Combine(folder, FileName);
            _values = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
            if (!File.Exists(_filePath))
            {
                return;
            }

            try
            {
                var loaded = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_filePath), _jsonOptions);
                if (loaded != null)
                {
                    foreach (var pair in loaded)
                    {
                        _values[pair.Key] = pair.Value;
                    }
                }
            }
            catch (JsonException ex)
            {
                Console.Error.WriteLine("Settings: ignoring unreadable " + _filePath + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Writes all values to a temporary file and moves it over Settings.json.
        /// </summary>
        private void Save()
        {
            var directory = Path.GetDirectoryName(_filePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var temporary = _filePath + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(_values, _jsonOptions));
            File.Move(temporary, _filePath, true);
        }
    }
}
