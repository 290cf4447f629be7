// Stands in for Xamarin.Essentials.Preferences: the values live in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        // QUATERIX_PREFERENCES_FILE names the file, read on each call; otherwise it lives in the temp folder.
        static string FilePath => Environment.GetEnvironmentVariable("QUATERIX_PREFERENCES_FILE")
            ?? Path.Combine(Path.GetTempPath(), "quaterix-preferences.json");

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static double Get(string key, double defaultValue)
        {
            var value = Read(key);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        public static int Get(string key, int defaultValue)
        {
            var value = Read(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool Get(string key, bool defaultValue)
        {
            var value = Read(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, bool value) => Write(key, value.ToString());

        /// <summary>
        /// Every Get and Set reads the whole JSON file again, and every Set rewrites it. Essentials
        /// keeps values in the platform's own store instead. Here every value is a string, parsed
        /// back with the invariant culture.
        /// </summary>
        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        static string Read(string key)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        // As in Essentials, setting a null string removes the key.
        static void Write(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }
}
