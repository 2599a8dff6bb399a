// Stand-in for Xam.Plugins.Settings (Plugin.Settings), which is not served: keeps the values in a
// plain file under the user's application-data folder, read at first use and written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        void AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "FenriZa", "settings.txt")));

        public static ISettings Current => current.Value;
    }

    /// <summary>
    /// One "key=value" line a setting, the value escaped so that any text fits on its line.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly string path;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public FileSettings(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path).Where(l => l.Contains("=")))
                {
                    var parts = line.Split(new[] { '=' }, 2);
                    values[parts[0]] = Uri.UnescapeDataString(parts[1]);
                }
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            }
        }

        public void AddOrUpdateValue<T>(string key, T value)
        {
            lock (values)
            {
                values[key] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
            }
        }
    }
}
