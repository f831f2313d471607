// Stand-in for Android.OS (Xamarin's Mono.Android): a bundle of saved state, and a vibrator.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }
        public string GetString(string key)
        {
            return Values.TryGetValue(key, out object value) ? value as string : null;
        }
        public void PutBoolean(string key, bool value)
        {
            Values[key] = value;
        }
        public bool GetBoolean(string key)
        {
            return Values.TryGetValue(key, out object value) && value is bool b && b;
        }
    }

    /// <summary>
    /// The device has a vibrator but no motor to drive, so a vibration is accepted and felt by no one.
    /// </summary>
    public class Vibrator
    {
        public bool HasVibrator
        {
            get { return true; }
        }
        public void Vibrate(long milliseconds)
        {
        }
    }
}
