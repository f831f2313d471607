// Stand-in for Android.App (Xamarin's Mono.Android): the activity attribute, activities with their
// lifecycle as the device drives it, and alert dialogs.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Activity : Context
    {
        internal View Content;

        public MenuInflater MenuInflater
        {
            get { return new MenuInflater(Device.Resources); }
        }

        /// <summary>
        /// The base OnCreate does nothing in this stub, so a subclass that never calls it still
        /// runs, whereas Android throws SuperNotCalledException.
        /// </summary>
        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }
        protected internal virtual void OnResume()
        {
        }
        protected internal virtual void OnPause()
        {
        }
        /// <summary>
        /// The base save and restore keep nothing in this stub, unlike Android's, which save and
        /// restore views that have ids, such as an EditText's text or a switch's check.
        /// </summary>
        protected internal virtual void OnSaveInstanceState(Bundle outState)
        {
        }
        protected internal virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }
        public virtual void OnBackPressed()
        {
            Finish();
        }
        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }
        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public void SetContentView(int layoutResID)
        {
            Content = Device.Resources.Inflate(layoutResID);
        }
        public T FindViewById<T>(int id) where T : View
        {
            return (T)Content?.Find(id);
        }
        public void StartActivity(Intent intent)
        {
            Device.Start(intent.Component);
        }
        public void Finish()
        {
            Device.Finish(this);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }
        public int Which { get; }
    }

    /// <summary>
    /// Shown on the device, which runs an item's or the button's handler when it is picked.
    /// </summary>
    public class AlertDialog
    {
        internal const int ButtonPositive = -1;
        internal readonly Builder From;

        private AlertDialog(Builder from)
        {
            From = from;
        }
        public void Show()
        {
            // A second dialog replaces the open one in this stub, whereas Android would show both.
            From.Context.Device.Dialog = this;
        }

        public class Builder
        {
            internal readonly Context Context;
            internal string Title, Message, ButtonText;
            internal string[] Items;
            internal EventHandler<DialogClickEventArgs> ItemHandler, ButtonHandler;

            public Builder(Context context)
            {
                Context = context;
            }
            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }
            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                Items = items;
                ItemHandler = handler;
                return this;
            }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                ButtonText = text;
                ButtonHandler = handler;
                return this;
            }
            public AlertDialog Create()
            {
                return new AlertDialog(this);
            }
            public AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
