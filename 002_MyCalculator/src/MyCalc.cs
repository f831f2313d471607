/*
 * Evaluates a typed arithmetic expression string and returns the answer or an error message.
 * CalcMain hands the input to Bodmas. Bodmas cleans the text with Pre_Bodmas, adds implicit
 * multiplication, and reduces the innermost bracket pair with Dmas until none is left. A leading
 * 'F' converts the answer with DecimalToFraction, and a leading 'S' runs Simplification on
 * comma-separated values. Details from those steps come back through the extra out parameter,
 * joined by Sep. Failures travel as "err-" code strings until Display_Error turns them into text.
 */
using System;

namespace My_Calculator
{
    public class MyCalc
    {
        /// <summary>
        /// When Ercd is set, error output shows "code : message"; otherwise only the message is
        /// shown.
        /// </summary>
        private bool Ercd;
        /// <summary>
        /// of_arg is the operator inserted for implicit multiplication next to brackets. '@' ranks
        /// above '/' in Dmas, '*' below it.
        /// </summary>
        private char of_arg = '*';
        private string Sep = ";", Helptext = "";
        public MyCalc() { }
        public MyCalc(string errorhelptext) { Helptext = errorhelptext; }
        public MyCalc(char separator_for_extra) { Sep = separator_for_extra.ToString(); }
        public MyCalc(bool in_erc) { Ercd = in_erc; }
        public MyCalc(bool in_erc, bool of_opr)
        {
            Ercd = in_erc;
            if (of_opr)
                of_arg = '@';
        }
        public MyCalc(string errorhelptext, char separator_for_extra) {
            Helptext = errorhelptext;
            Sep = separator_for_extra.ToString();
        }
        public MyCalc(string ertxt, char sep_extra, bool in_erc)
        {
            Helptext = ertxt;
            Sep = sep_extra.ToString();
            Ercd = in_erc;
        }
        public string CalcMain(string rawinput, out string extra)
        {
            //Calculate Function
            //Manages the function call to Bodmas
            //1. Passes the input to Bodmas
            extra = "";
            if (rawinput.IndexOf("err-") > -1)
                return Display_Error(rawinput);
            else
                return Display_Error(Bodmas(rawinput, out extra));
        }
        string Bodmas(string str, out string extra)
        {
            //Bodmas Function
            //<1> Manages Bracket expression
            //<2> Available operators ^ @ / * + - R
            //1. checks for Bracket pair matching
            //2. evaluates the inner-most bracket pair.
            extra = "";
            if (str.IndexOf("err-") != -1)
                return "err-NCs";
            string val = "";
            int end = 0, start = -1, ck = -1, ck2 = 0;
            bool decimalize = false;
            // '@' is rejected in user input because the code inserts it itself.
            if (str.IndexOf("@") > -1)
                return "err-NCs";
            if (str.Length > 5 && str[0] == 'S')
            {
                if (str.IndexOf("S", 1) > -1 || str.IndexOf("F") > -1)
                    return "err-NCs";
                // Pre_Bodmas wraps the text in "1*" … "*1"; Pre_Simplify strips that wrapper
                // again.
                str = Pre_Bodmas(str.Substring(1));
                if (str.IndexOf("err-") > -1)
                    return str;
                else
                { 
                    str = Pre_Simplify(str);
                    if (str.IndexOf("err-") > -1)
                        return str;
                    Simplification Simp = new Simplification();
                    str = Simp.Simplify(str);
                    if (str.IndexOf("err-") > -1)
                        return str;
                    // This runs only after every step above has succeeded, so extra stays empty on
                    // errors.
                    extra = Simp.Input + Sep + Simp.Common + Sep + Simp.Hcf + Sep + Simp.Lcm;
                    return str;
                }
            }
            if (str.Length > 0 && str[0] == 'F')
            {
                decimalize = true;
                str = str.Substring(1);
            }
            str = Pre_Bodmas(str);
            if (str.IndexOf("err-") != -1)
                return str;


            while (end != -1)
            {
                //Parses for a bracket pair {Inner-most : if not notpresent}
                end = str.IndexOf(")");
                if (end != -1)
                {
                    // The "*1" suffix from Pre_Bodmas means a character always follows a ')'. A
                    // digit or '(' there means implicit multiplication, e.g. "(2)3".
                    ck2 = char.ConvertToUtf32(str[end +1].ToString(), 0);
                    if ((ck2 >= 48 && ck2 <= 57) || ck2 == '(')
                        str = str.Insert(end + 1, of_arg.ToString());
                    ck = -1;
                    start = -1;
                    while (ck < end)
                    {
                        // The last '(' before the first ')' is the innermost pair. A digit or ')'
                        // before it gets of_arg, "-(" becomes "-1*(", and a digit before an 'M'
                        // prefix gets '*'. end moves with each insertion.
                        ck = str.IndexOf("(", ck + 1);
                        if (ck != -1)
                            ck2 = char.ConvertToUtf32(str[ck - 1].ToString(), 0);
                        if (ck == -1 || ck > end)
                            break;
                        if ((ck2 >= 48 && ck2 <= 57) || ck2 == ')' || ck2 == '-' || ck2=='M')
                        {
                            if (ck2 == 'M')
                            {
                                ck2 = char.ConvertToUtf32(str[ck - 2].ToString(), 0);
                                if ((ck2 >= 48 && ck2 <= 57) || ck2 == ')')
                                {
                                    str = str.Insert(ck - 1, "*");
                                    ck++;
                                    end++;
                                }
                            }
                            else if (ck2 == '-')
                            {
                                str = str.Insert(ck, "1*");
                                ck = ck + 2;
                                end = end + 2;
                            }
                            else
                            {
                                str = str.Insert(ck, of_arg.ToString());
                                ck++;
                                end++;
                            }
                        }
                        if (ck < end)
                            start = ck;
                    }
                    // A ')' with no '(' before it returns err-NBi; "()" returns err-NBv.
                    if (start == -1)
                        return "err-NBi";
                    if ((end - start) < 2)
                        return "err-NBv";
                    val = str.Substring(start + 1, end - start - 1);
                    val = Dmas(val);
                    // A bracket preceded by M is replaced by its value without a leading minus
                    // sign, and the M is removed as well.
                    if (str[start - 1] == 'M')
                    {
                        if (val[0] == '-')
                            val = val.Substring(1);
                        start--;
                    }
                    str = str.Substring(0, start) + val + str.Substring(end + 1);
                }
            }
            if (!decimalize)
                return Dmas(str);
            else
            {
                DecimalToFraction Df = new DecimalToFraction();
                str = Df.Fractioner(Dmas(str));
                if (str.IndexOf("err-") > -1)
                    return str;
                else
                {
                    extra = Df.FBracket + Sep + Df.SBracket + Sep + Df.Common;
                    return str;
                }
            }
        }
        /// <summary>
        /// Binary operators are applied in rounds, one per operator in precedence order. Within a
        /// round the scan goes left to right and does not advance after combining, so 2^3^2 is
        /// (2^3)^2 = 64.
        /// </summary>
        string Dmas(string str)
        {
            //Dmas Function
            //Available Operators with precedence order
            //<1>Power(^) <2>Implicit multiply(@) <3>Divide(/) <4>Multiply (*) <5>Mod(R) <6>Add(+)
            //1. Finds individual values delimited by operator
            //2. Uses a index based loop for precedence calculation
            //3. Once short listed for precedence execution, replaces the value in front
            //4. The consumed value instances are removed by Refresh.
            if (str.IndexOf("NaN") != -1)
                return "NaN";
            int x = 0, y = 0, z = 0;
            int temp = 0;
            char[] oprs = { '^', '@', '/', '*', 'R', '+' };
            char[] no = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9','-', '.', 'E', 'I', 'n', 'f', 'i', 't','y' };
            string new1 = new string(oprs);
            double[] numbers;
            char[] nos;
            str = Pre_Dmas(str);
            string[] findnums = str.Split(oprs, StringSplitOptions.RemoveEmptyEntries);
            string[] findops = str.Split(no, StringSplitOptions.RemoveEmptyEntries);
            if (findnums.Length - findops.Length != 1)
                return "err-NCs";
            
            try
            {
                numbers = Array.ConvertAll<string, double>(findnums, double.Parse);

                nos = Array.ConvertAll<string, char>(findops, char.Parse);
            }
            catch (FormatException)
            {
                return "err-NCs";
            }
            catch (OverflowException)
            {
                return "err-LCa";
            }
            catch (Exception)
            {
                return "err-UKn";
            }

            string rem = "";

            // Operators that are used are replaced by '0' in new1. oprs is then compacted so temp
            // only visits operators that occur.
            for (int u = 0; u < oprs.Length; u++)
                rem += "0";
            //removes misplaced terms
            for (x = 0; x < nos.Length && new1 != rem; x++)
            {
                for (y = 0; y < oprs.Length; y++)
                    if (nos[x] == oprs[y])
                    {
                        new1 = new1.Replace(oprs[y].ToString(), "0");
                        break;
                    }
            }
            
            if (new1 != rem)
            {
                x = 0;
                y = 0;
                for (; x < oprs.Length; x++)
                    if (oprs[x] != new1[x])
                        oprs[y++] = oprs[x];
            }
            
            z = numbers.Length;
            while (z > 1)
            {
                y = 0;
                while (y <= (z - 2))
                {
                    if (nos[y] == oprs[temp])
                    {
                        if (oprs[temp] == '^')
                            numbers[y] = Pow_(numbers[y], numbers[y + 1]);
                        else if (oprs[temp] == '@')
                            numbers[y] = numbers[y] * numbers[y + 1];
                        else if (oprs[temp] == '/')
                            numbers[y] = numbers[y] / numbers[y + 1];
                        else if (oprs[temp] == '*')
                            numbers[y] = numbers[y] * numbers[y + 1];
                        else if (oprs[temp] == 'R')
                            numbers[y] = numbers[y] % numbers[y + 1];
                        else if (oprs[temp] == '+')
                            numbers[y] = numbers[y] + numbers[y + 1];
                        // numbers[y] already holds the result, so the consumed right operand and
                        // the operator are shifted out and the count drops by one.
                        numbers = Refresh(numbers, y + 1, z - 1);
                        nos = Refresh(nos, y, z - 2);
                        z--;
                    }
                    else
                        y++;
                    if (y > (z - 2))
                        temp++;
                }
            }
            return numbers[0].ToString();
        }
        string Pre_Bodmas(string str)
        {
            //Pre_Bodmas
            //<1> Strips spaces
            //<2> Checks for for number of brackets
            int startbr = -1, endbr = -1, counter = 0, counter2 = 0;
            str = str.Replace("{", "(");
            str = str.Replace("}", ")");
            str = str.Replace("[", "(");
            str = str.Replace("]", ")");
            // "~" and the NaN display text are mapped back, so an answer shown earlier can be
            // entered again.
            str = str.Replace("~", "Infinity");
            str = str.Replace("An Imaginary number", "NaN");
            // The padding gives Bodmas a character on both sides of every bracket, so index ±1
            // lookups stay in range.
            str = "1* " + str + " *1";
            while (true)
            {
                // Opening brackets are counted first, then closing ones; unequal counts give
                // err-NBr.
                if (str.IndexOf("(", startbr + 1) != -1)
                {
                    startbr = str.IndexOf("(", startbr + 1);
                    counter++;
                }
                else if (str.IndexOf(")", endbr + 1) != -1)
                {
                    endbr = str.IndexOf(")", endbr + 1);
                    counter2++;
                }
                else
                    break;
            }
            if (counter != counter2)
                return "err-NBr";
            str = str.Replace(" ", "");
            return str;
        }
        /// <summary>
        /// Subtraction becomes addition of -1 times the next term, so the minus binds after powers.
        /// "2-3^2" becomes "2+-1*3^2", giving 9, then -9, then -7. A plain "2+-3" would read the -3
        /// as one number, and "-3^2" would then be 9.
        /// </summary>
        string Pre_Dmas(string str)
        {
            int x = 0;
            str = str.Replace("+-","-");
            str = str.Replace("--", "+");
            str = str.Replace("*+", "*");
            str = str.Replace("/+", "/");
            str = str.Replace("++", "+");
            str = str.Replace("^+", "^");
            str = str.Replace("E+", "E");
            if(str[0] =='+')     //Handles -ve values
                str = str.Substring(1);
            while (str.IndexOf("-", x) != -1)
            {
                x = str.IndexOf("-", x);
                // A minus at the start or after an operator or 'E' is kept as part of the number,
                // e.g. "2*-3" or "1E-05".
                if (x != 0 && str[x - 1] != '*' && str[x - 1] != '/' && str[x - 1] != '^' && str[x - 1] != 'E' && str[x - 1] != 'R' && str[x - 1] != '@')
                {
                    str = str.Insert(x, "+");
                    x = x + 2;
                    str = str.Insert(x, "1*");
                }
                x++;
            }
            return str;
        }
        /// <summary>
        /// Shifts raw[inx+1..len] down by one place; len is the last index that stays valid.
        /// </summary>
        char[] Refresh(char[] raw, int inx, int len)
        {
            for (; inx < len; inx++)
                raw[inx] = raw[inx + 1];
            return raw;
        }
        double[] Refresh(double[] raw, int inx, int len)
        {
            for (; inx < len; inx++)
                raw[inx] = raw[inx + 1];
            return raw;
        }
        /// <summary>
        /// n is the number of decimals used in rounding, 8 normally and 13 for magnitudes above
        /// 1e9. Integer exponents go straight to Math.Pow.
        /// </summary>
        double Pow_(double x, double y)
        {
            int n=8;
            if (x > 1000000000 || x < -1000000000)
                n = 13;
            if (Convert.ToString(y).IndexOf(".") == -1)
                return Math.Pow(x, y);
            else
            {
                if (x >= 0)
                    return Math.Round(Math.Pow(x, y), n);
                else
                {
                    // For a negative base with a fractional exponent, the integer part is applied
                    // separately. If 1/fraction is an odd integer, the odd root of |x| is negated.
                    // E.g. -8^0.333333333333333 gives 1/y ≈ 3, 3 % 2 = 1, so the result is -2.
                    // Otherwise Math.Pow is used on the negative base.
                    int i = Convert.ToInt32(y);  y = Math.Round(y - i, 14);    double s = Math.Pow(x, i);
                    double sk = Math.Round((1 / y) % 2, 13); string str = Convert.ToString(sk);

                    if (Convert.ToInt32(sk) != 0 && str.IndexOf(".") == -1)
                    {
                        x = -1 * x;
                        return s * (-1 * Math.Round(Math.Pow(x, y), n));
                    }
                    else
                        return s * Math.Round(Math.Pow(x, y), n);
                    
                }
            }
        }
        /// <summary>
        /// "NaN" becomes the imaginary-number text that Pre_Bodmas maps back. Any other answer
        /// without "err-" is returned as it is.
        /// </summary>
        public string Display_Error(string str)
        {
            //Manages the output error messages
            string err1 = "";
            if (str == "NaN")
                return "An Imaginary number";
            else if (str.IndexOf("err-") == -1)
                return str;
            if (str == "err-NBr")
                err1 = "Extra Bracket(s) detected";
            else if (str == "err-NBi")
                err1 = "Invalid Bracket Pair detected";
            else if (str == "err-NBv")
                err1 = "No value in Bracket detected";
            else if (str == "err-NCs")
                err1 = "Invalid Calculation String detected" + Helptext ;
            else if (str == "err-NVa")
                err1 = "Invalid Answer Index detected" + Helptext;
            else if (str == "err-NSc")
                err1 = "Incorrect Format for Simplification detected"+Helptext;
            else if (str == "err-NSn")
                err1 = "Simplification S() accepts only natural numbers";
            else if (str == "err-NEc")
                err1 = "Atleast two comma separated values required for Simplification S(). e.g S(70,8)";
            else if (str == "err-LCa")
                err1 = "Overflowed .. too small or too large value for operation";
            else if (str == "err-UKn")
                err1 = "Unknown Error";
            else if (str.IndexOf("err-") > -1)
            {
                str = "err-NCs";
                err1 = "Invalid Calculation String detected" + Helptext;
            }
            if (err1.Length > 0)
            {
                if (Ercd)
                    str = str + " : " + err1;
                else
                    str = err1;
            }
            return str;
        }
        string Pre_Simplify(string str)
        {
            //Pre_Simplify
            //<1> Evaluates the comma separated values
            string strx = "";
            int ctr = 0, ctr2 = 0;
            if (str.IndexOf("err-") > -1)
                return str;
            // Input here is "1*(a,b,...)*1" after Pre_Bodmas; taking off two characters at the
            // start and end leaves "(a,b,...)".
            str = str.Substring(2, str.Length - 4);
            if (str[0] != '(' || str[str.Length - 1] != ')')
                return "err-NSc";
            else
            {
                if (str.IndexOf(",") == -1)
                    return "err-NEc";
                str = str.Substring(1, str.Length - 2);
                // Empty items such as in "(2,,3)" are dropped. Each item is evaluated as its own
                // expression and must come out as digits only, so negatives, decimals and exponent
                // forms give err-NSn.
                string[] nums = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (ctr = 0; ctr < nums.Length; ctr++)
                {
                    string key;
                    str = Bodmas(nums[ctr], out key);
                    if (str.IndexOf("err-") > -1)
                        return str;
                    for (ctr2 = 0; ctr2 < str.Length; ctr2++)
                        if (str[ctr2] < '0' || str[ctr2] > '9')
                            return "err-NSn";
                    strx = strx.Length == 0 ? str : strx + "," + str;
                }
            }
            return strx;
        }
    }
}
