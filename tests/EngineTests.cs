/*
 * Calls MyCalc.CalcMain directly and checks both the returned result and the extra steps string it
 * gives through its out parameter. Steps are joined by ';' unless a char is passed to the
 * constructor. Constructed with true, errors come back prefixed by their code. A string argument
 * is appended to the error message.
 */
using My_Calculator;
using Xunit;

namespace CalculatorAdvanced.Tests
{
    /// <summary>
    /// The engine's jobs, through CalcMain as MainActivity calls it.
    /// </summary>
    public class EngineTests
    {
        private static string Calc(string input, bool of_opr = false)
        {
            // The second argument is the implied-multiplication setting that A7 switches from the
            // app. The steps are discarded here.
            return new MyCalc(true, of_opr).CalcMain(input, out _);
        }

        [Fact]
        public void Precedence_and_signs()
        {
            Assert.Equal("14", Calc("2+3*4"));
            Assert.Equal("3", Calc("5-2"));
            Assert.Equal("-7", Calc("-(3+4)"));
            // The answer is 64 rather than 512, so ^ groups left to right: (2^3)^2.
            Assert.Equal("64", Calc("2^3^2"));
            Assert.Equal("1", Calc("10R3"));
            // 7R-2 gives 1, so a negative divisor does not make the remainder negative.
            Assert.Equal("1", Calc("7R-2"));
        }

        [Fact]
        public void Bracket_kinds_and_implied_multiplication()
        {
            Assert.Equal("9", Calc("{[1+2]*3}"));
            Assert.Equal("21", Calc("(1+2)(3+4)"));
            // Off, this is (6/2)*3 = 9. On, it is 6/(2*3) = 1.
            Assert.Equal("9", Calc("6/2(3)", false));
            Assert.Equal("1", Calc("6/2(3)", true));
            Assert.Equal("-6", Calc("2(1-4)", true));
        }

        [Fact]
        public void Absolute_value()
        {
            Assert.Equal("5", Calc("M(-5)"));
            // Implied multiplication also applies before M: 2 * |3-5| = 2 * 2 = 4.
            Assert.Equal("4", Calc("2M(3-5)"));
        }

        [Fact]
        public void Negative_base_fractional_power()
        {
            // An odd root of a negative base gives a negative real, while a square root gives a
            // message instead of a number.
            Assert.Equal("-2", Calc("(-8)^(1/3)"));
            Assert.Equal("An Imaginary number", Calc("(-2)^0.5"));
        }

        [Fact]
        public void Fraction_with_steps_and_repeating_decimal()
        {
            MyCalc calc = new MyCalc(true, false);
            Assert.Equal("3/4", calc.CalcMain("F(0.75)", out string extra));
            // 0.75 is written as 75/100 and divided by the common factor 5^2 = 25, giving 3/4.
            Assert.Equal("F(0.75);S(75/100);Common Values : 5^2  ", extra);
            Assert.Equal("1/3", calc.CalcMain("F(1/3)", out extra));
            // The repeating 1/3 goes through 3/9 and the common factor 3.
            Assert.EndsWith(";S(3/9);Common Values : 3^1  ", extra);
            Assert.Equal("31415926535890/1", calc.CalcMain("F(31415926535897.5)", out extra));
        }

        [Fact]
        public void Simplification_with_hcf_and_lcm()
        {
            MyCalc calc = new MyCalc(true, false);
            Assert.Equal("2, 3", calc.CalcMain("S(12,18)", out string extra));
            // 12 = 2^2*3 and 18 = 2*3^2 share 2^1 and 3^1. The HCF is 6, the LCM is 12*18/6 = 36,
            // and dividing both numbers by 6 gives 2, 3.
            Assert.Equal("S(12,18);Common Values : 2^1  3^1  ;HCF = 6;LCM = 36", extra);
            Assert.Equal("35, 4", calc.CalcMain("S(70,8)", out extra));
            // 70 and 8 share only 2^1, so the HCF is 2, the LCM is 560/2 = 280, and the reduced
            // pair is 35, 4.
            Assert.Equal("S(70,8);Common Values : 2^1  ;HCF = 2;LCM = 280", extra);
        }

        [Fact]
        public void Each_error_path_gives_its_code()
        {
            // These inputs are an unclosed bracket, a stray closing and opening bracket, empty
            // brackets, a trailing operator, S without brackets, a non-whole S argument, and S
            // with a single number.
            Assert.StartsWith("err-NBr : ", Calc("(1+2"));
            Assert.StartsWith("err-NBi : ", Calc("(1+2))("));
            Assert.StartsWith("err-NBv : ", Calc("()"));
            Assert.StartsWith("err-NCs : ", Calc("2+"));
            Assert.StartsWith("err-NSc : ", Calc("S12,18"));
            Assert.StartsWith("err-NSn : ", Calc("S(1.5,3)"));
            Assert.StartsWith("err-NEc : ", Calc("S(123)"));
        }

        [Fact]
        public void Error_message_code_help_text_and_separator()
        {
            Assert.Equal("Invalid Calculation String detected", new MyCalc(false).CalcMain("2+", out _));
            Assert.Equal("Invalid Calculation String detected. Check the keys", new MyCalc(". Check the keys").CalcMain("2+", out _));
            Assert.Equal("err-NCs : Invalid Calculation String detected!", new MyCalc("!", '|', true).CalcMain("2+", out _));
            // An unknown code such as err-XYZ yields the same text as err-NCs.
            Assert.Equal("err-NCs : Invalid Calculation String detected", new MyCalc(true).Display_Error("err-XYZ"));
            // A char-only constructor changes the step separator to '|'.
            new MyCalc('|').CalcMain("F(0.5)", out string extra);
            Assert.Equal("F(0.5)|S(5/10)|Common Values : 5^1  ", extra);
            new MyCalc("", '|').CalcMain("S(4,6)", out extra);
            Assert.Equal("S(4,6)|Common Values : 2^1  |HCF = 2|LCM = 12", extra);
        }
    }
}
