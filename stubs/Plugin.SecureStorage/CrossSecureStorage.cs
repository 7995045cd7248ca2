// Stand-in for the package Plugin.SecureStorage (not served by the registry here): the values
// that the app keeps in the phone's secure store are kept in a JSON file in the phone's data folder
// $JALVETO_DATA (else the user's local application data folder), Plugin.SecureStorage/values.json,
// read once and written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.SecureStorage.Abstractions;

namespace Plugin.SecureStorage.Abstractions
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);
        bool SetValue(string key, string value);
        bool DeleteKey(string key);
        bool HasKey(string key);
    }
}

namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        public static ISecureStorage Current { get; } = new FileSecureStorage();
    }

    class FileSecureStorage : ISecureStorage
    {
        static readonly string FilePath = Path.Combine(
            Environment.GetEnvironmentVariable("JALVETO_DATA") is string phone && phone.Length > 0 ? phone
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.SecureStorage", "values.json");

        Dictionary<string, string> values;

        Dictionary<string, string> Values =>
            values ??= File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

        public string GetValue(string key, string defaultValue = null)
        {
            lock (this)
                return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool SetValue(string key, string value)
        {
            lock (this)
            {
                Values[key] = value;
                Save();
                return true;
            }
        }

        public bool DeleteKey(string key)
        {
            lock (this)
            {
                var removed = Values.Remove(key);
                Save();
                return removed;
            }
        }

        public bool HasKey(string key)
        {
            lock (this)
                return Values.ContainsKey(key);
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
