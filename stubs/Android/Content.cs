// Stand-in for Android.Content (Xamarin's Mono.Android): contexts, intents and shared preferences,
// the preferences kept in a file per name in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Views.InputMethods;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public abstract class Context
    {
        public const string InputMethodService = "input_method";
        public const string VibratorService = "vibrator";

        internal Device Device;

        public string GetString(int resId)
        {
            return Device.Resources.GetString(Device.Resources.Name("String", resId));
        }
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return Device.Preferences(name);
        }
        public object GetSystemService(string name)
        {
            if (name == InputMethodService)
                return new InputMethodManager();
            if (name == VibratorService)
                return new Vibrator();
            return null;
        }
    }

    public class Intent
    {
        internal readonly Type Component;

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    /// <summary>
    /// One store per name for the whole app, read from and written to FILE.xml as
    /// &lt;map&gt;&lt;string name="KEY"&gt;VALUE&lt;/string&gt;&lt;boolean name="KEY" value="true"/&gt;&lt;/map&gt;.
    /// </summary>
    internal class SharedPreferences : ISharedPreferences
    {
        private readonly string FileName;
        private readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public SharedPreferences(string file)
        {
            FileName = file;
            if (!File.Exists(file))
                return;
            foreach (XElement e in XElement.Load(file, LoadOptions.PreserveWhitespace).Elements())
            {
                string key = (string)e.Attribute("name");
                // Every element other than boolean is stored as a string holding its element text,
                // so Android's int, long, float and set entries are not kept as their own types.
                Values[key] = e.Name == "boolean" ? (object)(bool)e.Attribute("value") : e.Value;
            }
        }
        public string GetString(string key, string defValue)
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defValue;
        }
        public bool GetBoolean(string key, bool defValue)
        {
            // A key that holds another type gives defValue in this stub, whereas Android throws
            // ClassCastException.
            return Values.TryGetValue(key, out object value) && value is bool b ? b : defValue;
        }
        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }
        private void Commit(Dictionary<string, object> staged)
        {
            foreach (KeyValuePair<string, object> kv in staged)
                Values[kv.Key] = kv.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            new XElement("map", Values.Select(kv => kv.Value is bool b
                ? new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b))
                : new XElement("string", new XAttribute("name", kv.Key), kv.Value))).Save(FileName);
        }

        /// <summary>
        /// Puts are staged and reach the store only on Apply; the editor can be used again after.
        /// </summary>
        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences Store;
            private readonly Dictionary<string, object> Staged = new Dictionary<string, object>();

            public Editor(SharedPreferences store)
            {
                Store = store;
            }
            public ISharedPreferencesEditor PutString(string key, string value)
            {
                Staged[key] = value;
                return this;
            }
            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                Staged[key] = value;
                return this;
            }
            public void Apply()
            {
                // The file is written at once, before Apply returns, whereas Android's Apply
                // writes it in the background.
                Store.Commit(Staged);
                Staged.Clear();
            }
        }
    }
}
