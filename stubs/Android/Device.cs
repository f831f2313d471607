// Stand-in for an Android phone: starts the app's MainLauncher activity, keeps the activity stack,
// takes taps as text commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Device
    {
        public const string Commands = "tap ID, hold ID, menu ID, row N, scroll FIRST COUNT, pick N, ok, back, rotate, pause, wait SECONDS";

        internal readonly AppResources Resources;
        internal readonly List<string> Toasts = new List<string>();
        internal AlertDialog Dialog;
        private readonly string DataDir;
        private readonly List<Activity> Stack = new List<Activity>();
        private readonly Dictionary<string, SharedPreferences> Prefs = new Dictionary<string, SharedPreferences>();

        /// <summary>
        /// Installs the app with its data in dataDir and starts its MainLauncher activity.
        /// </summary>
        public Device(Assembly app, string dataDir)
        {
            Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Resources = new AppResources(app, launcher.Namespace);
            DataDir = dataDir;
            Start(launcher);
        }

        /// <summary>
        /// The device's start: "--data DIR" names the data folder, by default one under the user's
        /// local application data. Reads commands from standard input until the app closes.
        /// </summary>
        public static void Run(Assembly app, string[] args)
        {
            int i = Array.IndexOf(args, "--data");
            string dataDir = i >= 0 && i + 1 < args.Length ? args[i + 1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), app.GetName().Name);
            Device device = new Device(app, dataDir);
            Console.Write(device.Screen());
            string line;
            while (!device.Closed && (line = Console.ReadLine()) != null)
                Console.Write(device.Command(line));
            device.Leave();
        }

        public bool Closed
        {
            get { return Stack.Count == 0; }
        }
        private Activity Top
        {
            get { return Stack[Stack.Count - 1]; }
        }

        /// <summary>
        /// Runs one command and returns the screen after it; one that can't be done on this screen
        /// is refused and changes nothing.
        /// </summary>
        public string Command(string line)
        {
            string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || Closed)
                return "";
            try
            {
                if (Dialog != null && w[0] != "pick" && w[0] != "ok" && w[0] != "back" && w[0] != "wait")
                    throw new Refusal("a dialog is open: pick N, ok or back");
                switch (w[0])
                {
                    case "tap":
                        Shown(Arg(w, 1)).PerformClick();
                        break;
                    case "hold":
                        Shown(Arg(w, 1)).PerformLongClick();
                        break;
                    case "menu":
                        Menu menu = new Menu();
                        Top.OnPrepareOptionsMenu(menu);
                        MenuItem picked = menu.Items.FirstOrDefault(item => Resources.Name("Id", item.ItemId) == Arg(w, 1));
                        Top.OnOptionsItemSelected(picked ?? throw new Refusal("the menu has "
                            + string.Join(", ", menu.Items.Select(item => Resources.Name("Id", item.ItemId) + " (" + item.Title + ")"))));
                        break;
                    case "row":
                        List().PerformItemClick(Row(w, 1));
                        break;
                    case "scroll":
                        ListView list = List();
                        int first = Row(w, 1);
                        list.OnScroll(first, Math.Min(Number(w, 2), list.Adapter.Count - first), list.Adapter.Count);
                        break;
                    case "pick":
                        int which = Number(w, 1);
                        if (Dialog?.From.Items == null || which >= Dialog.From.Items.Length)
                            throw new Refusal("no such item in a dialog");
                        Pick(Dialog.From.ItemHandler, which);
                        break;
                    case "ok":
                        if (Dialog?.From.ButtonHandler == null)
                            throw new Refusal("no dialog with a button");
                        Pick(Dialog.From.ButtonHandler, AlertDialog.ButtonPositive);
                        break;
                    case "back":
                        if (Dialog != null)
                            Dialog = null;
                        else
                            Top.OnBackPressed();
                        break;
                    case "rotate":
                        Rotate();
                        break;
                    case "pause":
                        // This stands for the app going to the background and coming back. On
                        // Android that also runs OnSaveInstanceState, OnStop, OnRestart and
                        // OnStart, but here only OnPause and OnResume run.
                        Top.OnPause();
                        Top.OnResume();
                        break;
                    case "wait":
                        if (!double.TryParse(Arg(w, 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds) || seconds < 0)
                            throw new Refusal(w[1] + " is not a number");
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    default:
                        throw new Refusal("commands: " + Commands);
                }
            }
            catch (Refusal e)
            {
                return "cannot " + line + ": " + e.Message + "\n";
            }
            return Screen();
        }

        /// <summary>
        /// The app leaves the screen, as when the phone's user goes elsewhere.
        /// </summary>
        public void Leave()
        {
            // Only OnPause runs here, whereas Android would also call OnSaveInstanceState and stop
            // the activity.
            if (!Closed)
                Top.OnPause();
        }

        internal void Start(Type type)
        {
            if (!Closed)
                Top.OnPause();
            // Only OnPause runs on the old top activity, and OnCreate then OnResume on the new
            // one. Android would also call OnStart on the new activity and OnStop on the one it
            // covers.
            Activity activity = Create(type);
            Stack.Add(activity);
            activity.OnCreate(null);
            activity.OnResume();
        }
        internal void Finish(Activity activity)
        {
            // Only OnPause runs before the activity leaves the stack. Android would also call
            // OnStop and OnDestroy on it, and OnRestart and OnStart on the activity below before
            // OnResume.
            activity.OnPause();
            Stack.Remove(activity);
            if (!Closed)
                Top.OnResume();
        }
        internal ISharedPreferences Preferences(string name)
        {
            if (!Prefs.TryGetValue(name, out SharedPreferences prefs))
                Prefs[name] = prefs = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".xml"));
            return prefs;
        }

        /// <summary>
        /// The screen turns: the activity is saved and made anew from its saved state.
        /// </summary>
        private void Rotate()
        {
            Activity old = Top;
            Bundle state = new Bundle();
            // The old activity gets OnPause and OnSaveInstanceState but no OnStop or OnDestroy,
            // and the new one gets no OnStart, unlike Android's restart on a configuration change.
            old.OnPause();
            old.OnSaveInstanceState(state);
            Dialog = null;
            Activity activity = Create(old.GetType());
            Stack[Stack.Count - 1] = activity;
            activity.OnCreate(state);
            activity.OnRestoreInstanceState(state);
            activity.OnResume();
        }
        private Activity Create(Type type)
        {
            Activity activity = (Activity)Activator.CreateInstance(type);
            activity.Device = this;
            return activity;
        }
        private void Pick(EventHandler<DialogClickEventArgs> handler, int which)
        {
            Dialog = null;
            handler(this, new DialogClickEventArgs(which));
        }
        private static string Arg(string[] w, int i)
        {
            return i < w.Length ? w[i] : throw new Refusal("it needs " + (i == 1 ? "an argument" : "two arguments"));
        }
        private static int Number(string[] w, int i)
        {
            return int.TryParse(Arg(w, i), out int n) && n >= 0 ? n : throw new Refusal(w[i] + " is not a number");
        }
        private int Row(string[] w, int i)
        {
            int row = Number(w, i);
            return row < List().Adapter.Count ? row : throw new Refusal("the list has no row " + w[i]);
        }
        private int IdOf(string name)
        {
            try
            {
                return Resources.Value("Id", name);
            }
            catch (KeyNotFoundException)
            {
                throw new Refusal("no id " + name);
            }
        }
        private View Shown(string name)
        {
            View view = Top.Content.Find(IdOf(name));
            if (view == null || !IsShown(view))
                throw new Refusal(name + " is not on the screen");
            return view;
        }
        private ListView List()
        {
            return (ListView)Views(Top.Content).FirstOrDefault(v => v is ListView && IsShown(v)) ?? throw new Refusal("no list on the screen");
        }
        private static bool IsShown(View view)
        {
            return view.Height > 0 && (view.Parent == null || IsShown(view.Parent));
        }
        private static IEnumerable<View> Views(View view)
        {
            yield return view;
            foreach (View child in view.Children)
                foreach (View v in Views(child))
                    yield return v;
        }

        /// <summary>
        /// The top activity's label, its shown text views, edit boxes, switches and list, the open
        /// dialog, and the toasts shown since the last command.
        /// </summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            if (Closed)
                sb.Append("(the app has closed)\n");
            else
            {
                ActivityAttribute attr = Top.GetType().GetCustomAttribute<ActivityAttribute>();
                sb.Append("== " + Resources.Text(attr?.Label) + " ==\n");
                foreach (View view in Views(Top.Content).Where(IsShown))
                {
                    string name = Resources.Name("Id", view.Id);
                    string head = name == null ? "" : name + ": ";
                    if (view is EditText edit)
                        Lines(sb, head, edit.Text.Insert(edit.SelectionStart, "|"));
                    else if (view is CompoundButton sw)
                        Lines(sb, head + (sw.Checked ? "on " : "off "), sw.Text);
                    else if (view is TextView text && !(view is Button))
                        Lines(sb, head, text.Text);
                    else if (view is ListView list && list.Adapter != null)
                    {
                        sb.Append(name + ":\n");
                        for (int i = 0; i < list.Adapter.Count; i++)
                            Lines(sb, "  " + i + ": ", list.Adapter.GetItem(i).ToString());
                    }
                }
            }
            if (Dialog != null)
            {
                AlertDialog.Builder d = Dialog.From;
                sb.Append("dialog: " + d.Title + "\n");
                if (d.Message != null)
                    Lines(sb, "  ", d.Message);
                for (int i = 0; d.Items != null && i < d.Items.Length; i++)
                    Lines(sb, "  " + i + ": ", d.Items[i]);
                if (d.ButtonText != null)
                    sb.Append("  [" + d.ButtonText + "]\n");
            }
            foreach (string toast in Toasts)
                sb.Append("toast: " + toast + "\n");
            Toasts.Clear();
            return sb.ToString();
        }
        /// <summary>
        /// The text after head, each further line indented under the first.
        /// </summary>
        private static void Lines(StringBuilder sb, string head, string text)
        {
            sb.Append(head + text.Replace("\n", "\n" + new string(' ', head.Length)) + "\n");
        }

        private class Refusal : Exception
        {
            public Refusal(string message) : base(message)
            {
            }
        }
    }
}
