/*
 * Drives the calculator app through a Device built from the app's assembly and this test's own
 * data folder, and checks the screen text each command returns. The commands include tap, hold,
 * row, pick, menu, back, rotate, scroll and wait. Type turns a string of key characters into taps
 * by finding each character in Keys and tapping the id at the same index in KeyIds. Do sends
 * commands in order and keeps only the last screen. Tests that check what is kept call Leave on
 * one device and then Start a new one on the same Data folder.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Calculator.Advanced;
using Xunit;

// The exit timer of A10 runs on the thread pool, which tests running side by side can starve.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalculatorAdvanced.Tests
{
    /// <summary>
    /// The app's jobs, started on the stand-in device as its MainLauncher and tapped by Resource.Id
    /// names, each test with a fresh data folder.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// Keys and KeyIds are parallel arrays of 24 entries each: the character at index i is
        /// typed by tapping KeyIds[i]. For example, '^' is at index 16 and maps to "buttonPow". A
        /// character not in Keys gives IndexOf -1, and indexing with it throws
        /// IndexOutOfRangeException.
        /// </summary>
        private const string Keys = "0123456789.,+-*/^R(){}[]";
        private static readonly string[] KeyIds = { "buttonZero", "buttonOne", "buttonTwo", "buttonThree", "buttonFour",
            "buttonFive", "buttonSix", "buttonSeven", "buttonEight", "buttonNine", "buttonDot", "buttonComma",
            "buttonDPlus", "buttonMinus", "buttonMul", "buttonDiv", "buttonPow", "buttonRem", "buttonSBracket1",
            "buttonSBracket2", "buttonMBracket1", "buttonMBracket2", "buttonLBracket1", "buttonLBracket2" };

        /// <summary>
        /// The GUID makes the folder name unique, and xUnit builds a new instance for each test, so
        /// no test sees another's history or settings. The folder is not created here, which is why
        /// Dispose checks that it exists before deleting it recursively.
        /// </summary>
        private readonly string Data = Path.Combine(Path.GetTempPath(), "calc-adv-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(Data))
                Directory.Delete(Data, true);
        }

        /// <summary>
        /// Each call opens a new device on the same Data folder, which is what lets A6 and A7 check
        /// what survives a restart.
        /// </summary>
        private Device Start()
        {
            return new Device(typeof(MainActivity).Assembly, Data);
        }
        /// <summary>
        /// Runs the commands and returns the screen after the last.
        /// </summary>
        private static string Do(Device device, params string[] commands)
        {
            // With no commands the loop never runs, so an empty string is returned.
            string screen = "";
            foreach (string command in commands)
                screen = device.Command(command);
            return screen;
        }
        private static string Type(Device device, string keys)
        {
            // For example, "2+" becomes the commands "tap buttonTwo" and "tap buttonDPlus".
            return Do(device, keys.Select(c => "tap " + KeyIds[Keys.IndexOf(c)]).ToArray());
        }

        [Fact]
        public void A1_keypad_inserts_each_key_at_the_cursor()
        {
            Device device = Start();
            Type(device, Keys);
            // After all 24 keys the cursor is at the end, so one move left puts it before the
            // final "]", and the typed 5 lands inside the square brackets.
            Do(device, "tap buttonLeft");
            Assert.Contains("mytextBox: 0123456789.,+-*/^R(){}[5|]", Type(device, "5"));
        }

        [Fact]
        public void A2_backspace_space_clear_and_cursor_keys()
        {
            Device device = Start();
            Type(device, "123");
            // Trace: "123|" becomes "12|3" after the left move, then ImageClear removes the
            // character before the cursor, giving "1|3".
            Assert.Contains("mytextBox: 1|3\n", Do(device, "tap buttonLeft", "tap ImageClear"));
            Assert.Contains("mytextBox: 1 |3\n", Do(device, "tap ImageOnscreen"));
            // Holding a cursor key jumps to the start or the end rather than moving one place.
            Assert.Contains("mytextBox: |1 3\n", Do(device, "hold buttonLeft"));
            Assert.Contains("mytextBox: 1 3|\n", Do(device, "hold buttonRight"));
            Assert.Contains("mytextBox: |\n", Do(device, "tap buttonClear"));
        }

        [Fact]
        public void A3_calculate_wrap_in_F_and_an_error_is_not_recorded()
        {
            Device device = Start();
            Type(device, "2+3*4");
            Assert.Contains("tv_result: = 14\n", Do(device, "tap buttonCalc"));
            Do(device, "tap buttonClear");
            Type(device, "0.75");
            Assert.Contains("mytextBox: F(0.75|)\n", Do(device, "tap buttonFraction", "tap buttonFraction"));
            Assert.Contains("tv_result: => F(0.75)  => S(75/100)  \n           => Common Values : 5^2  \n           = 3/4\n",
                Do(device, "tap buttonCalc"));
            Do(device, "tap buttonClear");
            Type(device, "2+");
            // The message has no code prefix on this screen, and the next assertions show the
            // failed input adds no history entry.
            Assert.Contains("tv_result: Invalid Calculation String detected\n", Do(device, "tap buttonCalc"));
            string history = Do(device, "hold tv_result");
            Assert.Contains("  1: 2+3*4\n", history);
            Assert.DoesNotContain("  2: ", history);
        }

        [Fact]
        public void A3_S_and_M_go_in_empty_and_an_S_row_offers_its_HCF()
        {
            Device device = Start();
            // On empty input the M key inserts both brackets and puts the cursor between them.
            Assert.Contains("mytextBox: M(|)\n", Do(device, "tap buttonModulus"));
            Do(device, "tap buttonClear", "tap buttonSimplify");
            Type(device, "12,18");
            Assert.Contains("tv_result: => S(12,18)\n           => Common Values : 2^1  3^1     |   HCF = 6   |   LCM = 36\n           = 2, 3\n",
                Do(device, "tap buttonCalc"));
            // Row 0 of an S result lists its HCF and LCM lines. Picking the first inserts just the
            // number 6, with a space on each side, at the cursor inside the brackets.
            Assert.Contains("  1: =>   HCF = 6   \n  2: => LCM = 36\n", Do(device, "hold tv_result", "row 0"));
            Assert.Contains("mytextBox: S(12,18 6 |)\n", Do(device, "pick 1"));
        }

        [Fact]
        public void A4_holding_an_operator_names_it()
        {
            Assert.Contains("toast: Add\n", Do(Start(), "hold buttonDPlus"));
        }

        [Fact]
        public void A5_history_newest_first_and_a_picked_line_goes_into_the_input()
        {
            Device device = Start();
            Type(device, "1+1");
            Do(device, "tap buttonCalc", "tap buttonClear");
            Type(device, "2*3");
            Do(device, "tap buttonCalc");
            // The list shows the newest first, numbered from 0, and each expression is followed by
            // its "= value" line.
            Assert.Contains("listView1:\n  0: 2*3\n     = 6\n  1: 1+1\n     = 2\n", Do(device, "tap imageButtonRetrun"));
            Assert.Contains("dialog: Tap To Insert : \n  0: 2*3\n  1: = 6\n", Do(device, "row 0"));
            // Picking the result line inserts the bare number after the existing text, with spaces
            // around it.
            Assert.Contains("mytextBox: 2*3 6 |\n", Do(device, "pick 1"));
            Assert.DoesNotContain("listView1:", Do(device, "back"));
        }

        [Fact]
        public void A6_history_is_kept_past_a_restart_and_a_full_slot_opens_the_next()
        {
            Device device = Start();
            Type(device, "7");
            // The same input is calculated 121 times, with a pause after the first 101. After the
            // restart, the first view stops at row 19 and "scroll 15 5" brings row 120 into view.
            Do(device, Enumerable.Repeat("tap buttonCalc", 101).Append("pause").Concat(Enumerable.Repeat("tap buttonCalc", 20)).ToArray());
            device.Leave();

            device = Start();
            string first = Do(device, "hold tv_result");
            Assert.Contains("  19: 7\n", first);
            Assert.DoesNotContain("  20: ", first);
            Assert.Contains("  120: 7\n", Do(device, "scroll 15 5"));
        }

        [Fact]
        public void A7_the_setting_changes_implied_multiplication_and_is_kept()
        {
            Device device = Start();
            Type(device, "6/2(3)");
            // With the switch off, 6/2(3) is read as (6/2)*3 = 9. With it on, the implied product
            // binds first, giving 6/(2*3) = 1.
            Assert.Contains("tv_result: = 9\n", Do(device, "tap buttonCalc"));
            Assert.Contains("switchOf: off ", Do(device, "menu menu_settings"));
            Assert.Contains("switchOf: on ", Do(device, "tap switchOf"));
            Assert.Contains("tv_result: = 1\n", Do(device, "back", "tap buttonCalc"));
            device.Leave();

            // A fresh device on the same folder still shows the switch on.
            Assert.Contains("switchOf: on ", Do(Start(), "menu menu_settings"));
        }

        [Fact]
        public void A8_about_shows_the_assembly_version()
        {
            string screen = Do(Start(), "menu menu_about");
            Assert.Contains("dialog: About CalculatorAdvanced\n  Version 1.0.0.0\n", screen);
            Assert.Contains("  [Okay]\n", screen);
        }

        [Fact]
        public void A9_help_page_opens_and_back_returns()
        {
            Device device = Start();
            string help = Do(device, "menu menu_help");
            Assert.StartsWith("== Help ==\n", help);
            Assert.Contains("S( ) takes natural numbers", help);
            Assert.StartsWith("== Calculator Advanced ==\n", Do(device, "back"));
        }

        [Fact]
        public void A10_back_twice_within_3_seconds_leaves()
        {
            Device device = Start();
            // The first back shows the toast. Waiting 3.5 seconds outlasts the 3-second window, so
            // the second back only shows the toast again, and the third, inside the new window,
            // closes the device.
            Assert.Contains("toast: Touch again to exit..\n", Do(device, "back", "wait 3.5", "back"));
            Assert.False(device.Closed);
            Do(device, "back");
            Assert.True(device.Closed);
        }

        [Fact]
        public void A11_turning_the_screen_keeps_the_result_and_the_history_view()
        {
            Device device = Start();
            Type(device, "2+3*4");
            Do(device, "tap buttonCalc", "hold tv_result");
            // After rotating, both the last result and the open history list are still on screen.
            string turned = Do(device, "rotate");
            Assert.Contains("tv_result: = 14\n", turned);
            Assert.Contains("listView1:\n  0: 2+3*4\n", turned);
        }
    }
}
