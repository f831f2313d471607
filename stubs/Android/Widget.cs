// Stand-in for Android.Widget (Xamarin's Mono.Android): the widgets the app's layouts use, the list
// with its adapter, and toasts.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public virtual string Text { get; set; } = "";
    }

    public class EditText : TextView
    {
        private string _text = "";

        public int SelectionStart { get; private set; }
        public bool ShowSoftInputOnFocus { get; set; } = true;

        /// <summary>
        /// New text puts the cursor at its start.
        /// </summary>
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                SelectionStart = 0;
            }
        }
        public void SetSelection(int index)
        {
            if (index < 0 || index > _text.Length)
                throw new ArgumentOutOfRangeException(nameof(index), "setSelection " + index + " is out of bounds of length " + _text.Length);
            SelectionStart = index;
        }
    }

    public class Button : TextView
    {
    }

    public class ImageButton : View
    {
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        /// <summary>
        /// A tap toggles the button before its click is raised.
        /// </summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            // This always returns true in this stub, whereas Android returns whether a click
            // listener handled the click.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }
            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
    }

    public class LinearLayout : View
    {
        public class LayoutParams
        {
            public LayoutParams(int height, float weight)
            {
                Height = height;
                Weight = weight;
            }
            /// <summary>
            /// In dp, or -1 for match_parent and -2 for wrap_content.
            /// </summary>
            public int Height { get; set; }
            public float Weight { get; set; }
        }
    }

    public class AdapterView : View
    {
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }
            public int Position { get; }
        }
    }

    public class AbsListView : AdapterView
    {
        public event EventHandler<ScrollEventArgs> Scroll;

        internal void OnScroll(int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            Scroll?.Invoke(this, new ScrollEventArgs(firstVisibleItem, visibleItemCount, totalItemCount));
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                FirstVisibleItem = firstVisibleItem;
                VisibleItemCount = visibleItemCount;
                TotalItemCount = totalItemCount;
            }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }
    }

    public class ListView : AbsListView
    {
        public IListAdapter Adapter { get; set; }
    }

    public interface IListAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : IListAdapter
    {
        private readonly List<T> Items = new List<T>();

        /// <summary>
        /// Both arguments are ignored, because the device prints each item's ToString instead of
        /// filling the given row layout as Android's adapter does.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId)
        {
        }
        public int Count
        {
            get { return Items.Count; }
        }
        public void AddAll(ICollection collection)
        {
            foreach (object item in collection)
                Items.Add((T)item);
        }
        public void Clear()
        {
            Items.Clear();
        }
        public T GetItem(int position)
        {
            return Items[position];
        }
        object IListAdapter.GetItem(int position)
        {
            return GetItem(position);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        private readonly Context Context;
        private readonly string Text;

        private Toast(Context context, string text)
        {
            Context = context;
            Text = text;
        }
        /// <summary>
        /// The duration is ignored. The text is kept until the device prints its next screen, not
        /// shown for a set time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context, text);
        }
        public void Show()
        {
            Context.Device.Toasts.Add(Text);
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }
    }
}
