// Stand-in for Android.Views (Xamarin's Mono.Android): views with their click events and layout,
// the options menu, the soft keyboard's manager, and the animations namespace.
using System;
using System.Collections.Generic;
using Android.Widget;

namespace Android.Views
{
    public enum SoftInput
    {
        StateAlwaysHidden = 3
    }

    public class View
    {
        internal View Parent;
        internal readonly List<View> Children = new List<View>();

        public int Id { get; set; }
        public LinearLayout.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>
        /// 0 when the view gets no room (0dp high with weight 0), above 0 otherwise.
        /// </summary>
        public int Height
        {
            get { return LayoutParameters != null && LayoutParameters.Height == 0 && LayoutParameters.Weight == 0 ? 0 : 1; }
        }
        /// <summary>
        /// The window a view is in is known by its root view.
        /// </summary>
        public object WindowToken
        {
            get { return Parent == null ? this : Parent.WindowToken; }
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
        public bool PerformLongClick()
        {
            LongClick?.Invoke(this, new LongClickEventArgs());
            return LongClick != null;
        }
        internal View Find(int id)
        {
            if (Id == id)
                return this;
            foreach (View child in Children)
            {
                View found = child.Find(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LongClickEventArgs : EventArgs
        {
        }
    }

    public interface IMenu
    {
        void Clear();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    internal class Menu : IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();

        public void Clear()
        {
            Items.Clear();
        }
    }

    internal class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
    }

    public class MenuInflater
    {
        private readonly AppResources Resources;

        internal MenuInflater(AppResources resources)
        {
            Resources = resources;
        }
        public void Inflate(int menuRes, IMenu menu)
        {
            Resources.InflateMenu(menuRes, ((Menu)menu).Items);
        }
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager
    {
        /// <summary>
        /// The device types through its own keys and shows no soft keyboard, so none is hidden.
        /// </summary>
        public bool HideSoftInputFromWindow(object windowToken, int flags)
        {
            return false;
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation
    {
    }
}
