// Stand-in for Android's resources (aapt and the layout inflater): reads the app's Resources/ XML,
// packed into its assembly, and maps names to the app's Resource class by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Views;
using Android.Widget;

namespace Android
{
    internal class AppResources
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        private readonly Assembly App;
        private readonly Type Resource;
        private readonly Dictionary<string, string> Strings;

        public AppResources(Assembly app, string rootNamespace)
        {
            App = app;
            Resource = app.GetType(rootNamespace + ".Resource", true);
            Strings = Load("values/strings.xml").Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => Unescape(e.Value));
        }

        /// <summary>
        /// The name of a Resource.KIND constant by its value, or null.
        /// </summary>
        public string Name(string kind, int value)
        {
            return Resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetRawConstantValue() == value)?.Name;
        }
        public int Value(string kind, string name)
        {
            FieldInfo field = Resource.GetNestedType(kind)?.GetField(name);
            if (field == null)
                throw new KeyNotFoundException("no Resource." + kind + "." + name);
            return (int)field.GetRawConstantValue();
        }
        public string GetString(string name)
        {
            return Strings[name];
        }
        /// <summary>
        /// A literal, or the string that "@string/NAME" refers to.
        /// </summary>
        public string Text(string value)
        {
            return value != null && value.StartsWith("@string/") ? GetString(value.Substring(8)) : value;
        }
        public View Inflate(int layoutId)
        {
            return Inflate(Load("layout/" + Name("Layout", layoutId) + ".xml"));
        }
        public void InflateMenu(int menuId, List<MenuItem> items)
        {
            foreach (XElement e in Load("menu/" + Name("Menu", menuId) + ".xml").Elements("item"))
                items.Add(new MenuItem { ItemId = IdOf(e), Title = Text((string)e.Attribute(Ns + "title")) });
        }

        /// <summary>
        /// One view per element, of its tag's type in Android.Widget, with its id, text and layout.
        /// </summary>
        private View Inflate(XElement e)
        {
            View view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName, true));
            view.Id = IdOf(e);
            if (view is TextView text)
                text.Text = Text((string)e.Attribute(Ns + "text")) ?? "";
            view.LayoutParameters = new LinearLayout.LayoutParams(Size((string)e.Attribute(Ns + "layout_height")), (float?)e.Attribute(Ns + "layout_weight") ?? 0);
            foreach (XElement child in e.Elements())
            {
                View c = Inflate(child);
                c.Parent = view;
                view.Children.Add(c);
            }
            return view;
        }
        private int IdOf(XElement e)
        {
            string id = (string)e.Attribute(Ns + "id");
            return id == null ? 0 : Value("Id", id.Substring(id.IndexOf('/') + 1));
        }
        private static int Size(string size)
        {
            if (size == "match_parent" || size == "fill_parent")
                return -1;
            if (size == null || size == "wrap_content")
                return -2;
            return int.Parse(Regex.Match(size, @"^\d+").Value);
        }
        /// <summary>
        /// As aapt reads a string: runs of white space are one space, and \n, \t, \' and \" are escapes.
        /// </summary>
        private static string Unescape(string value)
        {
            value = Regex.Replace(value.Trim(), @"\s+", " ");
            return Regex.Replace(value, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }
        private XElement Load(string path)
        {
            using (Stream stream = App.GetManifestResourceStream("Resources/" + path))
            {
                if (stream == null)
                    throw new FileNotFoundException("no resource " + path + " in " + App.GetName().Name);
                return XElement.Load(stream);
            }
        }
    }
}
