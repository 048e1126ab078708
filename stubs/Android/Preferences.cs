// Stand-in for Xamarin.Android's Android.Preferences.PreferenceManager: default shared preferences kept in memory and saved as JSON in the device folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Android.App;
using Android.Content;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        private static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();

        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            // Kept as JSON in this stub; Android stores default preferences as an XML file in the
            // app's shared_prefs folder.
            var file = Path.Combine(Application.DevicePath("shared_prefs"), Application.Package + "_preferences.json");
            lock (open)
            {
                if (!open.TryGetValue(file, out var preferences))
                    open[file] = preferences = new SharedPreferences(file);
                return preferences;
            }
        }

        internal static void Reset()
        {
            lock (open)
                open.Clear();
        }
    }

    // Values keep their type ("string", "bool", "int", "long", "float"); reading one with another
    // type's getter throws ClassCastException, as on Android.
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string file;
        private readonly Dictionary<string, KeyValuePair<string, object>> values = new Dictionary<string, KeyValuePair<string, object>>();

        internal SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file))
                return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file));
            foreach (var pair in saved)
                values[pair.Key] = new KeyValuePair<string, object>(pair.Value[0], Parse(pair.Value[0], pair.Value[1]));
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public string GetString(string key, string defValue) => Get(key, "string", defValue);

        public bool GetBoolean(string key, bool defValue) => Get(key, "bool", defValue);

        public int GetInt(string key, int defValue) => Get(key, "int", defValue);

        public long GetLong(string key, long defValue) => Get(key, "long", defValue);

        public float GetFloat(string key, float defValue) => Get(key, "float", defValue);

        private T Get<T>(string key, string type, T defValue)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var value))
                    return defValue;
                if (value.Key != type)
                    throw new Java.Lang.ClassCastException(value.Key + " cannot be cast to " + type);
                return (T)value.Value;
            }
        }

        private static object Parse(string type, string text)
        {
            switch (type)
            {
                case "bool": return bool.Parse(text);
                case "int": return int.Parse(text, CultureInfo.InvariantCulture);
                case "long": return long.Parse(text, CultureInfo.InvariantCulture);
                case "float": return float.Parse(text, CultureInfo.InvariantCulture);
                default: return text;
            }
        }

        private void Save()
        {
            var saved = new Dictionary<string, string[]>();
            foreach (var pair in values)
                saved[pair.Key] = new[] { pair.Value.Key, Convert.ToString(pair.Value.Value, CultureInfo.InvariantCulture) };
            File.WriteAllText(file, JsonSerializer.Serialize(saved));
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, KeyValuePair<string, object>?> changes = new Dictionary<string, KeyValuePair<string, object>?>();
            private bool clear;

            internal Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) =>
                Put(key, value == null ? (KeyValuePair<string, object>?)null : new KeyValuePair<string, object>("string", value));

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, new KeyValuePair<string, object>("bool", value));

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, new KeyValuePair<string, object>("int", value));

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, new KeyValuePair<string, object>("long", value));

            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, new KeyValuePair<string, object>("float", value));

            // Clear() first, then the puts and removes, as Android applies an editor.
            public void Apply()
            {
                lock (owner.values)
                {
                    if (clear)
                        owner.values.Clear();
                    foreach (var change in changes)
                    {
                        if (change.Value == null)
                            owner.values.Remove(change.Key);
                        else
                            owner.values[change.Key] = change.Value.Value;
                    }
                    // The file is written before Apply returns; Android's Apply updates memory at
                    // once and writes the file in the background.
                    owner.Save();
                }
                changes.Clear();
                clear = false;
            }

            private ISharedPreferencesEditor Put(string key, KeyValuePair<string, object>? value)
            {
                changes[key] = value;
                return this;
            }
        }
    }
}
