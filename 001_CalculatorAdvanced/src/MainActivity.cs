/*
 * Runs an Android calculator. The main activity builds an expression in a text box from on-screen
 * buttons, passes it to MyCalc for evaluation, shows the formatted result and records each
 * successful calculation in a history kept in shared preferences. The history is spread over a
 * rotating pool of twenty preference slots, listed newest first under one index key. New entries
 * gather in memory and are written out by H_SaveAll when the history pane opens, the activity
 * pauses or the app exits. The history pane pages slots into a list view as the user scrolls, and
 * tapping an entry lets one of its lines be inserted back into the input. AppInfo supplies
 * assembly metadata for the About dialog, and HelpActivity shows a static help layout.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Threading;
using System.Timers;
using System;
using System.IO;
using System.Collections.Specialized;
using Android.Views.InputMethods;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using My_Calculator;

namespace Calculator.Advanced
{
    /// <summary>
    /// Reads metadata of the running assembly through reflection, for display in the About dialog.
    /// </summary>
    public static class AppInfo
    {
        public static string AppName
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                // Uses the first AssemblyTitleAttribute if its title is non-empty; otherwise falls
                // back to the assembly's file name without extension.
                if (attributes.Length > 0)
                {
                    System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)attributes[0];
                    if (!String.IsNullOrEmpty(titleAttribute.Title))
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public static string AppVersion
        {
            get
            {
                // Gives the assembly version in its major.minor.build.revision string form.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public static string AppCompany
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                // An assembly without a company attribute yields an empty string rather than null.
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
    }

    /// <summary>
    /// Shows only the help layout; it is opened from the Help menu item.
    /// </summary>
    [Activity(Label = "@string/app_help")]
    public class HelpActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.help_layout);
        }

    }

    /// <summary>
    /// The soft keyboard is kept hidden because the activity supplies its own keys.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true,Icon ="@mipmap/calc_adv",WindowSoftInputMode =SoftInput.StateAlwaysHidden)]
    public class MainActivity : Activity
    {
        #region frequently updating
        private EditText Tb_input;
        private TextView Tv_Result;

        private Button B_calc;
        private Button B_zero;
        private Button B_one;
        private Button B_two;
        private Button B_three;
        private Button B_four;
        private Button B_five;
        private Button B_six;
        private Button B_seven;
        private Button B_eight;
        private Button B_nine;
        private Button B_dot;
        private Button B_comma;
        private Button B_plus;
        private Button B_minus;
        private Button B_multiply;
        private Button B_divide;
        private Button B_power;
        private Button B_remainder;

        private Button B_sbracket1;
        private Button B_sbracket2;
        private Button B_mbracket1;
        private Button B_mbracket2;
        private Button B_lbracket1;
        private Button B_lbracket2;
        private Button B_absolute;
        private Button B_fractioner;
        private Button B_simplify;
        private Button B_clear;
        private Button B_left;
        private Button B_right;
        private ImageButton Ib_backspace;
        private ImageButton Ib_return;
        private ImageButton Ib_space;
        /// <summary>
        /// Layout_1 is the pane shown outside history view and Layout_2 is the history pane;
        /// LayoutChanger swaps their weights so only one shows at a time.
        /// </summary>
        private LinearLayout Layout_1, Layout_2;
        private ListView Lv_history;
        /// <summary>
        /// Adapter behind Lv_history; ShowHistory appends slot contents to it and M_Lv_Reset
        /// empties it.
        /// </summary>
        private ArrayAdapter<string> List_data;

        #endregion

        #region infrequently updated
        private System.Timers.Timer Tmr1;
        private ISharedPreferences Pref;
        private ISharedPreferencesEditor PrefE;
        /// <summary>
        /// Holds calculations made since the last commit, each as the input line, a newline and the
        /// formatted result, with the newest at index 0.
        /// </summary>
        private StringCollection Hcolec;
        private InputMethodManager Imm;
        private Vibrator Vib;
        private MyCalc Calc;
        /// <summary>
        /// Cfgfile is the name of the shared-preferences file; Swofkey names the boolean setting
        /// handed to MyCalc.
        /// </summary>
        private string Cfgfile;
        private string Swofkey;
        #endregion

        #region History
        /// <summary>
        /// Preference key holding the ordered list of history slot keys, joined by H_sep.
        /// </summary>
        private const string Hsetfile = "set1";
        /// <summary>
        /// H_sep separates both the stored entries and the slot keys; H_sep1 is the same character
        /// as a string, for concatenation.
        /// </summary>
        private char[] H_sep;
        private string H_sep1;
        /// <summary>
        /// H_List is the fixed pool of twenty slot keys; H_List_ex is the slots in use, newest
        /// first; H_cur is the slot that receives new entries.
        /// </summary>
        private string[] H_List;
        private string[] H_List_ex;
        private string H_cur;

        /// <summary>
        /// After a commit leaves more than H_limit entries in the current slot, H_UpdateHLX sends
        /// later entries to the next slot.
        /// </summary>
        private const int H_limit = 100;
        /// <summary>
        /// Minimum number of entries wanted on the first page; a smaller newest slot makes
        /// ShowHistory load the next slot as well.
        /// </summary>
        private const int H_buff = 20;
        /// <summary>
        /// H_pos is the index in H_List_ex of the next slot to page in; H_end is set once the last
        /// slot has been loaded.
        /// </summary>
        private int H_pos;
        private bool H_end;
        #endregion

        #region triggers
        /// <summary>
        /// Set by the first back press and cleared by Tmr1 after three seconds; a second press
        /// while it is set exits.
        /// </summary>
        private bool To_exit;
        private bool _isHistview;
        /// <summary>
        /// Setting true flushes pending history to preferences before paging it in, so entries just
        /// calculated appear in the list. Setting false empties the list, so the next opening
        /// reloads from the newest slot.
        /// </summary>
        private bool Is_HistView
        {
            get
            {
                return _isHistview;
            }
            set
            {
                _isHistview = value;
                if (value)
                {
                    H_SaveAll();
                    ShowHistory();
                }
                else
                {
                    M_Lv_Reset();
                }
            }
        }
        #endregion

        /// <summary>
        /// Pref must exist before InitComponent reads the MyCalc setting from it, and Event_attach
        /// needs the views and timer that InitComponent creates.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            Cfgfile = GetString(Resource.String.cfgfile);
            Swofkey = GetString(Resource.String.swOfKey);

            Pref = GetSharedPreferences(Cfgfile, FileCreationMode.Private);
            PrefE = Pref.Edit();

            // Slot keys of the history pool; H_UpdateHLX turns a key into a number with int.Parse,
            // so the keys must stay numeric.
            H_List = new string[]{"001", "002", "003", "004", "005", "006", "007", "008", "009", "010",
                    "011","012","013","014","015","016","017","018","019","020"};
            H_sep = new char[] { '©' };
            H_sep1 = new string(H_sep);
            H_load();

            InitComponent();
            Event_attach();
        }

        #region Elements Event handling and Events Binding

        //Tmr1 counts 3 sec, after which a back press no longer exits.
        private void InitComponent()
        {
            To_exit = false;
            Calc = new MyCalc(true, Pref.GetBoolean(Swofkey, false));
            Tmr1 = new System.Timers.Timer();
            // AutoReset false makes the timer fire once per Start, which gives one three-second
            // window per back press.
            Tmr1.AutoReset = false;
            Hcolec = new StringCollection();

            Imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            Vib = (Vibrator)GetSystemService(Context.VibratorService);
            List_data = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1);

            //attach front end element.
            B_calc = FindViewById<Button>(Resource.Id.buttonCalc);
            B_zero = FindViewById<Button>(Resource.Id.buttonZero);
            B_one = FindViewById<Button>(Resource.Id.buttonOne);
            B_two = FindViewById<Button>(Resource.Id.buttonTwo);
            B_three = FindViewById<Button>(Resource.Id.buttonThree);
            B_four = FindViewById<Button>(Resource.Id.buttonFour);
            B_five = FindViewById<Button>(Resource.Id.buttonFive);
            B_six = FindViewById<Button>(Resource.Id.buttonSix);
            B_seven = FindViewById<Button>(Resource.Id.buttonSeven);
            B_eight = FindViewById<Button>(Resource.Id.buttonEight);
            B_nine = FindViewById<Button>(Resource.Id.buttonNine);
            B_dot = FindViewById<Button>(Resource.Id.buttonDot);
            B_comma = FindViewById<Button>(Resource.Id.buttonComma);
            B_plus = FindViewById<Button>(Resource.Id.buttonDPlus);
            B_minus = FindViewById<Button>(Resource.Id.buttonMinus);
            B_multiply = FindViewById<Button>(Resource.Id.buttonMul);
            B_divide = FindViewById<Button>(Resource.Id.buttonDiv);
            B_power = FindViewById<Button>(Resource.Id.buttonPow);
            B_left = FindViewById<Button>(Resource.Id.buttonLeft);
            B_right = FindViewById<Button>(Resource.Id.buttonRight);

            B_clear = FindViewById<Button>(Resource.Id.buttonClear);
            Ib_backspace = FindViewById<ImageButton>(Resource.Id.ImageClear);
            Ib_return = FindViewById<ImageButton>(Resource.Id.imageButtonRetrun);
            Ib_space = FindViewById<ImageButton>(Resource.Id.ImageOnscreen);

            B_remainder = FindViewById<Button>(Resource.Id.buttonRem);
            B_sbracket1 = FindViewById<Button>(Resource.Id.buttonSBracket1);
            B_sbracket2 = FindViewById<Button>(Resource.Id.buttonSBracket2);
            B_mbracket1 = FindViewById<Button>(Resource.Id.buttonMBracket1);
            B_mbracket2 = FindViewById<Button>(Resource.Id.buttonMBracket2);
            B_lbracket1 = FindViewById<Button>(Resource.Id.buttonLBracket1);
            B_lbracket2 = FindViewById<Button>(Resource.Id.buttonLBracket2);

            B_absolute = FindViewById<Button>(Resource.Id.buttonModulus);
            B_simplify = FindViewById<Button>(Resource.Id.buttonSimplify);
            B_fractioner = FindViewById<Button>(Resource.Id.buttonFraction);

            Tv_Result = FindViewById<TextView>(Resource.Id.tv_result);
            Tb_input = FindViewById<EditText>(Resource.Id.mytextBox);
            // Taps focus the box for cursor placement without raising the soft keyboard.
            Tb_input.ShowSoftInputOnFocus = false;

            Layout_1 = FindViewById<LinearLayout>(Resource.Id.layout1);
            Layout_2 = FindViewById<LinearLayout>(Resource.Id.layout2);
            Lv_history = FindViewById<ListView>(Resource.Id.listView1);
            Lv_history.Adapter = List_data;

        }
        /// <summary>
        /// Digit, operator and bracket buttons share Operator_click, which inserts the button
        /// label. Function buttons and Clear go through Operator2_click, which matches on the label
        /// text.
        /// </summary>
        private void Event_attach()
        {
            Tb_input.Click += Tb_input_Click;

            // Long-pressing the result toggles between the calculator and history panes, as the
            // return button does.
            Tv_Result.LongClick += (s, e) => { LayoutChanger(); };

            B_calc.Click += B_calc__click;
            B_zero.Click += Operator_click;
            B_one.Click += Operator_click;
            B_two.Click += Operator_click;
            B_three.Click += Operator_click;
            B_four.Click += Operator_click;
            B_five.Click += Operator_click;
            B_six.Click += Operator_click;
            B_seven.Click += Operator_click;
            B_eight.Click += Operator_click;
            B_nine.Click += Operator_click;
            B_dot.Click += Operator_click;
            B_comma.Click += Operator_click;
            B_plus.Click += Operator_click;
            B_minus.Click += Operator_click;
            B_multiply.Click += Operator_click;
            B_divide.Click += Operator_click;
            B_power.Click += Operator_click;
            B_remainder.Click += Operator_click;
            B_sbracket1.Click += Operator_click;
            B_sbracket2.Click += Operator_click;
            B_mbracket1.Click += Operator_click;
            B_mbracket2.Click += Operator_click;
            B_lbracket1.Click += Operator_click;
            B_lbracket2.Click += Operator_click;

            B_absolute.Click += Operator2_click;
            B_simplify.Click += Operator2_click;
            B_fractioner.Click += Operator2_click;
            Ib_backspace.Click += Ib_backspace_click;
            Ib_return.Click += (s, e) => { LayoutChanger(); };
            Ib_space.Click += Ib_space_Click;
            B_clear.Click += Operator2_click;
            B_left.Click += B_Left__click;
            // The same handlers serve both click and long click, and they tell the two apart by
            // the EventArgs type.
            B_left.LongClick += B_Left__click;
            B_right.Click += B_Right__click;
            B_right.LongClick += B_Right__click;

            Lv_history.ItemClick += Lv_history_ItemClick;
            Lv_history.Scroll += Lv_history_Scroll;

            // Long presses on the operator buttons show the operation's name as a toast.
            B_plus.LongClick += (s, e) => { ShowToastS("Add"); };
            B_minus.LongClick += (s, e) => { ShowToastS("Subtract"); };
            B_multiply.LongClick += (s, e) => { ShowToastS("Multiply"); };
            B_divide.LongClick += (s, e) => { ShowToastS("Divide"); };
            B_power.LongClick += (s, e) => { ShowToastS("To The Power"); };
            B_remainder.LongClick += (s, e) => { ShowToastS("Remainder"); };
            B_simplify.LongClick += (s, e) => { ShowToastS("Simplify"); };
            B_fractioner.LongClick += (s, e) => { ShowToastS("Decimal To Fration"); };
            B_absolute.LongClick += (s, e) => { ShowToastS("Modulus"); };

            // System.Timers.Timer raises Elapsed on a thread-pool thread; the handler only clears
            // the flag.
            Tmr1.Elapsed += (s, e) => { To_exit = false; };
        }
        /// <summary>
        /// Inserts a space at the cursor and moves the cursor past it; spaces are stripped before
        /// evaluation.
        /// </summary>
        private void Ib_space_Click(object sender, EventArgs e)
        {
            Vibrate();
            int s = Tb_input.SelectionStart;
            Tb_input.Text = Tb_input.Text.Insert(s, " ");
            Tb_input.SetSelection(s + 1);
        }
        private void Ib_backspace_click(object sender, EventArgs e)
        {
            Vibrate();
            // At the start of the text there is nothing left of the cursor to delete.
            if (Tb_input.SelectionStart == 0)
                return;
            string str = Tb_input.Text;
            int i = Tb_input.SelectionStart;
            // Removes the character just before the cursor; e.g. text "12+3" with the cursor at 3
            // becomes "123" with the cursor at 2.
            str = str.Substring(0, i - 1) + str.Substring(i);
            Tb_input.Text = str;
            Tb_input.SetSelection(i - 1);
        }
        /// <summary>
        /// Evaluates the input with MyCalc and shows either the result or the error text. On
        /// success it queues the input and the shown result as one history entry.
        /// </summary>
        private void B_calc__click(object sender, EventArgs e)
        {
            Vibrate();
            int err = 0;
            string res1 = "";
            string res2 = "";
            if (Tb_input.Text.Length > 0)
            {
                // Spaces typed with the space key or added by Use_History are removed before
                // evaluation, and this spaceless form is what history records.
                res2 = Tb_input.Text.Replace(" ", "");
                // CalcMain returns the main result; resx receives extra detail as ';'-separated
                // parts and is empty when there is none.
                res1 = Calc.CalcMain(res2, out string resx);
                // A result containing "err-" marks a failure, and nothing is recorded for it.
                err = res1.IndexOf("err-");
                if (resx.Length > 0 && err == -1)
                {
                    int i = 0;
                    string[] rest;

                    rest = resx.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    resx = "";
                    if (rest.Length != 0 && rest[0].Length > 0)
                    {
                        // For detail starting with 'S', the first part goes on its own line and
                        // the rest share a second line, with the second and third parts each
                        // followed by a bar; e.g. parts a;b;c;d give "=> a\n=> b   |   c   |   d".
                        if (rest[0][0] == 'S')
                        {
                            for (i = 0; i < rest.Length; i++)
                            {
                                if (i == 0)
                                {
                                    resx += "=> " + rest[i] + "\n=> ";
                                }
                                else if (i == 1 || i == 2)
                                {
                                    resx += rest[i] + "   |   ";
                                }
                                else
                                {
                                    resx += rest[i];
                                }
                            }
                        }
                        else if (rest[0][0] == 'F')
                        {
                            // For detail starting with 'F', the first two parts share a line and
                            // each later part gets its own; e.g. a;b;c give "=> a  => b  \n=> c".
                            // Detail starting with any other letter leaves resx empty.
                            for (i = 0; i < rest.Length; i++)
                            {
                                if (i < 2)
                                {
                                    resx += "=> " + rest[i] + "  ";
                                }
                                else
                                {
                                    resx += "\n=> " + rest[i];
                                }
                            }

                        }

                    }
                }
                else if (err > -1)
                {
                    // Shows the error text after its first ten characters and skips history.
                    Tv_Result.Text = res1.Substring(10);
                    return;
                }
                // When detail is present it sits above the "= result" line; in the else branch
                // resx is empty, so only "= result" shows.
                if (resx.Length > 0)
                {
                    res1 = resx + "\n= " + res1;
                }
                else
                {
                    res1 = resx + "= " + res1;
                }
                Tv_Result.Text = res1;
                // Inserting at index 0 keeps Hcolec newest first, which matches the order H_commit
                // writes.
                Hcolec.Insert(0, res2 + "\n" + res1);
            }
        }
        /// <summary>
        /// Inserts the pressed button's label at the cursor and advances the cursor by one
        /// position.
        /// </summary>
        private void Operator_click(object sender0, EventArgs e)
        {
            Vibrate();
            int i = Tb_input.SelectionStart;
            Button a = (Button)sender0;
            Tb_input.Text = Tb_input.Text.Insert(i, a.Text);
            Tb_input.SetSelection(i + 1);
        }
        /// <summary>
        /// Handles the function keys by their label. "M( )" inserts an empty M() at the cursor, "F(
        /// )" and "S( )" wrap the whole input, and "C" clears it.
        /// </summary>
        private void Operator2_click(object sender0, EventArgs e)
        {
            Vibrate();
            int i = Tb_input.SelectionStart;
            Button a = (Button)sender0;
            if (a.Text == "M( )")
            {
                // The i++ followed by SetSelection(i + 1) puts the cursor between the parentheses;
                // e.g. cursor 0 gives "M()" with the cursor at 2.
                Tb_input.Text = Tb_input.Text.Insert(i++, "M()");
            }
            else if (a.Text == "F( )")
            {
                if (Tb_input.Text.Length > 0)
                {
                    // Wrapping is refused when the input already contains S or F, so this button
                    // never nests or combines the two.
                    if (Tb_input.Text.IndexOf("S") == -1 && Tb_input.Text.IndexOf("F") == -1)
                    {
                        Tb_input.Text = "F(" + Tb_input.Text + ")";
                        // The cursor shifts by the two characters of "F(" through this i++ plus
                        // the +1 applied below.
                        i++;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Tb_input.Text = "F()";
                    // For an empty input the cursor lands at 2, inside "F()".
                    i = 1;
                }
            }
            else if (a.Text == "S( )")
            {
                if (Tb_input.Text.Length > 0)
                {
                    if (Tb_input.Text.IndexOf("S") == -1 && Tb_input.Text.IndexOf("F") == -1)
                    {
                        Tb_input.Text = "S(" + Tb_input.Text + ")";
                        i++;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Tb_input.Text = "S()";
                    i = 1;
                }
            }
            else if (a.Text == "C")
            {
                Tb_input.Text = "";
                // Clearing leaves no cursor position to restore.
                return;
            }
            else
            {
                // Any other label is ignored.
                return;
            }

            Tb_input.SetSelection(i + 1);
        }
        /// <summary>
        /// Moves the cursor one step left on a click; a long click jumps to the start.
        /// </summary>
        private void B_Left__click(object sender, EventArgs e)
        {
            Vibrate();
            if (Tb_input.SelectionStart == 0)
                return;
            Tb_input.SetSelection(Tb_input.SelectionStart - 1);

            // Long clicks arrive as View.LongClickEventArgs, and this type check distinguishes
            // them from plain clicks.
            if (e.GetType() == typeof(View.LongClickEventArgs))
            {
                Tb_input.SetSelection(0);
            }

        }
        private void B_Right__click(object sender, EventArgs e)
        {
            Vibrate();
            if (Tb_input.SelectionStart == Tb_input.Text.Length)
                return;
            Tb_input.SetSelection(Tb_input.SelectionStart + 1);

            if (e.GetType() == typeof(View.LongClickEventArgs))
            {
                Tb_input.SetSelection(Tb_input.Text.Length);
            }
        }
        /// <summary>
        /// Hides the keyboard in case the focus tap raised it.
        /// </summary>
        private void Tb_input_Click(object sender, EventArgs e)
        {
            Imm.HideSoftInputFromWindow(Tb_input.WindowToken, 0);
        }
        /// <summary>
        /// Pages in the next history slot when the last list row becomes visible.
        /// </summary>
        private void Lv_history_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            int pos = 0;
            // When every row fits on screen, pos stays zero and nothing more loads here.
            if (e.VisibleItemCount != e.TotalItemCount)
                pos = e.FirstVisibleItem + e.VisibleItemCount;
            if (pos == List_data.Count && pos != 0)
                ShowHistory();
        }
        /// <summary>
        /// Splits the tapped entry into its lines and offers them in a dialog, so that one line can
        /// be inserted back into the input.
        /// </summary>
        private void Lv_history_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var s = List_data.GetItem(e.Position);
            var star = s.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Four lines come from an S or F result with detail: the input, two detail lines and
            // "= result". Two lines are the input and the result. Any other shape is ignored.
            if (star.Length == 4)
            {
                string[] tmp;
                if (star[0].IndexOf("F") > -1)
                {
                    // For F entries the second line holds two "=>" parts; they are split apart and
                    // become lines two and three.
                    tmp = star[1].Split(new char[] { '=', '>' }, StringSplitOptions.RemoveEmptyEntries);
                    if (star.Length > 1)
                    {
                        star[1] = "=>" + tmp[0];
                        star[2] = "=>" + tmp[1];
                    }
                }
                else if (star[0].IndexOf("S") > -1)
                {
                    // For S entries the third line is split at the bars, and its second and third
                    // pieces replace lines two and three.
                    tmp = star[2].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (star.Length > 1)
                    {
                        star[1] = "=>" + tmp[1];
                        star[2] = "=>" + tmp[2].Substring(2);
                    }
                }
                else
                {
                    return;
                }

            }
            else if (star.Length != 2)
            {
                return;
            }
            AlertDialog.Builder bdr = new AlertDialog.Builder(this);
            bdr.SetTitle("Tap To Insert : ");
            // The tapped line, chosen by its index in the dialog, goes to Use_History.
            bdr.SetItems(star, (sender_01, e_1) =>
            {
                Use_History(star[e_1.Which]);
            });
            bdr.Create();
            bdr.Show();
        }
        /// <summary>
        /// Shows a message dialog whose only button just closes it.
        /// </summary>
        private void BlankMessageBoxDisp(string title, string msg)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle(title);
            alert.SetMessage(msg);
            alert.SetPositiveButton("Okay", (senderalert, args) => { });
            alert.Create().Show();
        }
        #endregion

        #region History operations
        /// <summary>
        /// Reads the slot list saved by H_SaveAll; with none saved yet, history starts in slot
        /// "001". The first listed slot becomes the one that receives new entries.
        /// </summary>
        private void H_load()
        {
            string hold = Pref.GetString(Hsetfile, "");

            if (hold.Length > 0)
            {
                H_List_ex = hold.Split(H_sep, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                H_List_ex = new string[] { H_List[0] };
            }

            H_cur = H_List_ex[0];
        }
        /// <summary>
        /// Writes the pending entries ahead of the current slot's saved ones, newest first, then
        /// empties Hcolec. The edit is only staged here; H_SaveAll applies it.
        /// </summary>
        private void H_commit()
        {
            string all = "";
            string[] ar1;
            foreach (string s in Hcolec)
            {
                all += s + H_sep1;
            }

            ar1 = Pref.GetString(H_cur, "").Split(H_sep, StringSplitOptions.RemoveEmptyEntries);

            foreach (string s in ar1)
            {
                all += s + H_sep1;
            }
            PrefE.PutString(H_cur, all);

            // Passing H_limit starts a new slot for later entries; this commit stays whole in the
            // old slot.
            if (Hcolec.Count + ar1.Length > H_limit)
            {
                H_UpdateHLX();
            }

            Hcolec.Clear();
        }
        /// <summary>
        /// Prepends the next key from the pool to the slot list and trims the list to twenty keys,
        /// reusing the oldest slot once all of them are taken.
        /// </summary>
        private void H_UpdateHLX()
        {
            // The next key follows the newest one: "001" parses to 1 and selects H_List[1], "002";
            // "020" gives 20 % 20 = 0 and wraps to "001".
            int pos = int.Parse(H_List_ex[0]) % H_List.Length;
            string[] hold = new string[H_List_ex.Length + 1];
            H_List_ex.CopyTo(hold, 1);
            hold[0] = H_List[pos];
            string sres = "";
            // Copying at most H_List.Length keys drops the oldest slot from the list once twenty
            // are in use.
            for (int i = 0; i < H_List.Length && i < hold.Length; i++)
            {
                sres += hold[i] + H_sep1;
            }

            H_List_ex = sres.Split(H_sep, StringSplitOptions.RemoveEmptyEntries);
            H_cur = H_List_ex[0];
            // When a key was dropped, the new current slot is that reused slot, so its old entries
            // are erased.
            if (hold.Length > H_List.Length)
            {
                PrefE.PutString(H_cur, "");
            }
        }
        /// <summary>
        /// Appends one slot's entries to the list per call and advances H_pos. When the newest slot
        /// holds fewer than H_buff entries, it loads the next slot at once so the first page is not
        /// too short.
        /// </summary>
        private void ShowHistory()
        {
            if (!H_end)
            {
                string[] str = H_GenList();
                List_data.AddAll(str);

                if (H_pos == 0 && str.Length < H_buff)
                {
                    H_pos++;
                    ShowHistory();
                    return;
                }
                H_pos++;
            }
        }
        /// <summary>
        /// Reads the entries of the slot at H_pos and marks the end when that slot is the last one
        /// listed.
        /// </summary>
        private string[] H_GenList()
        {
            string hold = Pref.GetString(H_List_ex[H_pos], "");

            var oj = hold.Split(H_sep, StringSplitOptions.RemoveEmptyEntries);

            if (H_pos == H_List_ex.Length - 1)
            {
                H_end = true;
            }
            return oj;
        }
        /// <summary>
        /// Commits pending entries, stores the slot list under Hsetfile and applies the staged
        /// edits. It runs before history is shown, on pause and on exit.
        /// </summary>
        private void H_SaveAll()
        {
            string temp = "";
            H_commit();
            foreach (string s in H_List_ex)
            {
                temp += s + H_sep1;
            }

            PrefE.PutString(Hsetfile, temp);
            PrefE.Apply();
        }
        #endregion

        #region Manulaters
        /// <summary>
        /// Empties the list and rewinds paging, so the next ShowHistory starts from the newest
        /// slot.
        /// </summary>
        private void M_Lv_Reset()
        {
            H_end = false;
            H_pos = 0;
            List_data.Clear();
        }
        /// <summary>
        /// Turns one history line back into input text: it rewrites displayed words into input
        /// tokens, removes the line's prefix and inserts the rest at the cursor.
        /// </summary>
        private void Use_History(string str)
        {
            str = str.Replace("An Imaginary number", "NaN");
            str = str.Replace("Infinity", "~");
            str = str.Replace(" ", "");
            int i = 0;

            if (str[0] == '=')
            {
                // Detail lines starting with "=>F" or "=>S" lose those three characters, and
                // "=>HCF" and "=>LCM" lines lose their first six. Any other line starting with '='
                // loses just that sign; e.g. "=12.5" becomes "12.5".
                if (str.IndexOf("=>F") > -1 || str.IndexOf("=>S") > -1)
                {
                    str = str.Substring(3);
                }
                else if (str.IndexOf("=>HCF") > -1 || str.IndexOf("=>LCM") > -1)
                {
                    str = str.Substring(6);
                }
                else if (str.IndexOf(",") > -1)
                {
                    str = str.Substring(1);
                }
                else
                {
                    str = str.Substring(1);
                }
            }
            else if (str[0] == 'S')
            {
                // An input line "S(3+4)" becomes "3+4", dropping "S(" and the closing parenthesis.
                str = str.Substring(2, str.Length - 3);
            }
            else if (str[0] == 'F')
            {
                // For an F input only the letter is removed and the parentheses stay: "F(0.5)"
                // becomes "(0.5)".
                str = str.Substring(1);
            }
            i = Tb_input.SelectionStart;
            // Padding spaces separate the insert from neighbouring text and are stripped again at
            // evaluation.
            str = " " + str + " ";
            Tb_input.Text = Tb_input.Text.Insert(i, str);
            Tb_input.SetSelection(i + str.Length);


        }
        private void ShowToastS(string str)
        {
            Toast.MakeText(this, str, ToastLength.Long).Show();
        }
        /// <summary>
        /// Swaps the weights of the two panes between 6 and 0 to show either the calculator or the
        /// history. It also sets Is_HistView, which saves or clears history.
        /// </summary>
        private void LayoutChanger()
        {
            LinearLayout.LayoutParams l1 = (LinearLayout.LayoutParams)Layout_1.LayoutParameters;
            LinearLayout.LayoutParams l2 = (LinearLayout.LayoutParams)Layout_2.LayoutParameters;
            if (l1.Weight > 0)
            {
                l1.Weight = 0;
                l2.Weight = 6;
                Is_HistView = true;
            }
            else
            {
                l1.Weight = 6;
                l2.Weight = 0;
                Is_HistView = false;
            }
            Layout_1.LayoutParameters = l1;
            Layout_2.LayoutParameters = l2;
        }
        private void Vibrate()
        {

            // Gives a 21 ms buzz as key feedback when the device has a vibrator.
            if (Vib.HasVibrator)
            {
                Vib.Vibrate(21);
            }
        }
        #endregion

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // The menu is rebuilt from the template each time it is about to show.
            menu.Clear();
            MenuInflater.Inflate(Resource.Menu.mentemplate, menu);
            return base.OnPrepareOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            string s = "";
            switch (item.ItemId)
            {
                case Resource.Id.menu_about:
                    // The About text combines the assembly version, company and title from
                    // AppInfo.
                    s += "Version " + AppInfo.AppVersion + "\nLite Version\n";
                    s += "\nThis App is designed to perform bulk arithmetic calculations";
                    s += " by following BODMAS rule.\n";
                    s += "\nDesigned and Developed by :\n" + AppInfo.AppCompany;
                    BlankMessageBoxDisp("About " + AppInfo.AppName, s);
                    return true;
                case Resource.Id.menu_help:

                    var inte = new Intent(this, typeof(HelpActivity));
                    StartActivity(inte);
                    return true;
                case Resource.Id.menu_showhistory:
                    LayoutChanger();
                    return true;
                case Resource.Id.menu_settings:
                    // Settings may change the MyCalc preference; OnResume rebuilds Calc on return.
                    var inte1 = new Intent(this, typeof(SettingPage));
                    StartActivity(inte1);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back first leaves the history pane; otherwise two presses within three seconds save
        /// history and exit.
        /// </summary>
        public override void OnBackPressed()
        {
            // A non-zero height means the history pane is showing.
            if (Layout_2.Height > 0)
            {
                LayoutChanger();
                return;
            }
            if (To_exit)
            {
                H_SaveAll();
                base.OnBackPressed();
                return;
            }
            ShowToastS("Touch again to exit..");
            Tmr1.Interval = 3000;
            To_exit = true;
            Tmr1.Start();
        }
        /// <summary>
        /// Saves history whenever the activity leaves the foreground, and empties the list so it is
        /// rebuilt on resume.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            H_SaveAll();
            M_Lv_Reset();

        }
        protected override void OnResume()
        {
            base.OnResume();
            // Assigning the field's own value reruns the setter; in history view this commits and
            // reloads the list that OnPause emptied.
            Is_HistView = _isHistview;
            // Calc is recreated so that a setting changed in SettingPage takes effect.
            Calc = new MyCalc(true, Pref.GetBoolean(Swofkey, false));
        }

        /// <summary>
        /// Keeps the shown result and the pane choice across recreation, such as a rotation.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("result", Tv_Result.Text);
            outState.PutBoolean("IsHistView", Is_HistView);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            if (savedInstanceState != null)
            {
                Tv_Result.Text = savedInstanceState.GetString("result");
                // LayoutChanger toggles the panes; here it is used to switch into history view.
                if (savedInstanceState.GetBoolean("IsHistView"))
                    LayoutChanger();
            }
        }

    }
}
