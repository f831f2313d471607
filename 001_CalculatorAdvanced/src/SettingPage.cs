/*
 * Runs the settings screen, which has a single switch backed by a private shared-preferences file.
 * The file name and the key come from string resources. OnCreate sets the switch from the stored
 * value, or off when the key is absent, and keeps one editor that every later toggle writes
 * through.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;

namespace Calculator.Advanced
{
    [Activity(Label = "@string/app_settings")]
    public class SettingPage : Activity
    {
        #region infrequently updated
        private Switch Sw_of;
        private ISharedPreferences Pref;
        private ISharedPreferencesEditor PrefE;
        private string Swofkey;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.setting_layout);
            Swofkey = GetString(Resource.String.swOfKey);

            Pref = GetSharedPreferences(GetString(Resource.String.cfgfile), FileCreationMode.Private);
            PrefE = Pref.Edit();

            Sw_of = FindViewById<Switch>(Resource.Id.switchOf);
            Sw_of.Checked = Pref.GetBoolean(Swofkey, false);
            // The handler is attached only after Checked is set from the store, so restoring the
            // stored value triggers no write.
            Sw_of.CheckedChange += Sw_of_CheckedChange;
        }
        /// <summary>
        /// Applied at once, so MainActivity reads it when it resumes.
        /// </summary>
        private void Sw_of_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            PrefE.PutBoolean(Swofkey, e.IsChecked);
            PrefE.Apply();
        }
    }
}
