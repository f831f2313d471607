/*
 * Converts a number string, as produced by the calculator, into a "numerator/denominator" string.
 * The public Fractioner reads the digits and a power-of-ten exponent from the decimal or "E-"
 * form. The middle overload turns those digits into a numerator and denominator, using the
 * "prefix#cycle" form from Repeat_Check for repeating decimals. The last overload reduces the
 * fraction by a fixed list of primes. FBracket, SBracket and Common are filled during the call and
 * read by the caller afterwards; strings containing "err-" are passed back untouched.
 */
using System;

namespace My_Calculator
{
    class DecimalToFraction
    {
        /// <summary>
        /// FBracket holds "F(input)", SBracket the unreduced fraction and Common the removed
        /// factors; on the early returns of Fractioner they keep whatever they held before.
        /// </summary>
        public string FBracket = "", SBracket = "", Common = "";
        public string Fractioner(string strr)
        {
            if (strr.IndexOf("err-") != -1)
                return strr;
            int n_test = 0;
            string str = strr;
            // Short strings, positive exponents and plain integers go straight back over 1, e.g.
            // "42" gives "42/1".
            if(str.Length<3|| str.IndexOf("E+") > -1|| (str.IndexOf(".") == -1 && str.IndexOf("E") == -1))
            {
                return strr+"/"+ 1; 
            }
            string neg = "";
            // A negative input keeps its sign in neg and loses it from str, so all later digit
            // work sees a positive value.
            if (Convert.ToDouble(str) < 0)
            {
                neg = "-";
                str = str.Substring(1);
            }
            if (str.IndexOf("E-") > -1)
            {
                str = str.Replace(".", "");
                // Only a two-digit exponent is accepted; otherwise the input is returned as it is.
                if (str[(str.Length) - 3] != '-')
                    return strr;
                // E.g. "1.5E-05" becomes "15E-05": n_test = -(5-1) = -4 and str = "15"; the next
                // overload subtracts the 2 digits, giving 15 × 10^-6.
                n_test = (-1) * (Convert.ToInt32(str.Substring((str.Length) - 2))-1);
                str = str.Substring(0,(str.Length) - 4); 
            }
            else if (str.IndexOf("E") == -1 && str.IndexOf(".") > 0)
            {
                // E.g. "12.5" gives n_test 2 and digits "125"; the next overload subtracts 3
                // digits, so 125 × 10^-1.
                n_test = No_Of_Tens(str);
                str = str.Replace(".", "");
                while (str[0] == '0')
                    str = str.Substring(1);
            }
            else
                return "err-UKn";
            // Long digit strings are cut to 13 digits and checked for a repeating tail;
            // Repeat_Check returns a string that contains '#'.
            if (str.Length > 13)
            {
                str = str.Substring(0, 13);
                while (str[str.Length - 1] == '0')
                    str = str.Substring(0, str.Length - 1);
                if (str.Length > 5)
                    str = Repeat_Check(str);
            }
            FBracket = "F(" + strr + ")";
            return Fractioner(str, n_test, neg);
        }
        /// <summary>
        /// The value is treated as num/den × 10^n. For "prefix#cycle" the repeating-decimal rule is
        /// used: 0.1666… gives "1#6", n goes from 0 to -1, den = 9, num = 16 - 1 = 15, and 15/9 ×
        /// 10^-1 = 1/6. A cycle alone, e.g. "#3", gives 3/9.
        /// </summary>
        string Fractioner(string str, int n, string neg)
        {
            double num=0, den=1;
            if (str.IndexOf("#") > -1)
            {
                string[] fraction = str.Split('#');
                if (fraction[0] != "" && fraction[1] != "")
                {
                    n -= fraction[0].Length;
                    den = Math.Pow(10, fraction[1].Length) - 1;
                    num = Convert.ToDouble(fraction[0] + fraction[1]) - Convert.ToDouble(fraction[0]);
                }
                else if (fraction[0] != "")
                {
                    n -= fraction[0].Length;
                    num = Convert.ToDouble(fraction[0]);
                }
                else  if (fraction[1] != "")
                {
                    den = Math.Pow(10, fraction[1].Length) - 1;
                    num = Convert.ToDouble(fraction[1]);
                }
            }
            else
            {
                n -= str.Length;
                num = Convert.ToDouble(str);
            }
            return Fractioner(num, den, n, neg);
        }
        /// <summary>
        /// Reduces x/y × 10^n and records the unreduced form in SBracket first.
        /// </summary>
        string Fractioner(double x, double y, int n, string neg)
        {
            int count = 0, x1=1;
            string strx = "";
            double[] primes = { 2, 5, 3, 7, 11, 13, 17, 31, 37, 41, 73, 101, 137, 239, 271, 4649, 9091, 9901, 21649, 333667, 513239, 909091, 2906161, 5882353, 265371653 };
            Common = "Common Values : ";
            if (n < 0)
                SBracket = "S(" + neg + x.ToString() + "/" + (y * Math.Pow(10, -1 * n)).ToString() + ")";
            else
                SBracket = "S(" + neg + (x * Math.Pow(10, n)).ToString() + "/" + y.ToString() + ")";
            // A numerator below 2 skips the factor search; when n is nonzero the result is
            // returned here.
            if (x < 2)
            {
                Common += "1";
                if (n > 0)
                    return neg + (x * Math.Pow(10, n)).ToString() + "/" + y.ToString();
                else if (n < 0)
                    return neg + x.ToString() + "/" + (y * Math.Pow(10, -1 * n)).ToString();
            }
            // The search starts at index 2, leaving 2 and 5 to the power-of-ten step below. It
            // stops once y is 1 or the prime exceeds y. Only listed primes are tried, e.g. 3/9
            // becomes 1/3.
            for (int i = 2; i < primes.Length && y != 1 && primes[i] <= y; i++)
            {
                count = 0;
                while (x % primes[i] == 0 && y % primes[i] == 0)
                {
                    x = x / primes[i];
                    y = y / primes[i];
                    count++;
                }
                if (count > 0)
                    Common = Common + primes[i].ToString() + "^" + count.ToString() + "  ";
            }
            if (n == 0)
            {
                strx = neg + x.ToString() + "/" + y.ToString();
            }
            else if (n < 0)
            {
                // Each 2 or 5 taken from x cancels one power of ten and leaves its partner 5 or 2
                // in x1 for the denominator. E.g. "0.5" reaches here as x = 5, y = 1, n = -1;
                // dividing by 5 gives x = 1, x1 = 2 and n = 0, so "1/2".
                for (int i = 0; i < 2; i++)
                {
                    count = 0;
                    while (n != 0 && x % primes[i] == 0)
                    {
                        x = x / primes[i];
                        if (i == 0)
                            x1 = x1 * 5;
                        else
                            x1 = x1 * 2;
                        count++;
                        n++;
                    }
                    if (count > 0)
                        Common = Common + primes[i].ToString() + "^" + count.ToString() + "  ";
                }
                y = y * x1;
                if (n == 0)
                    strx = neg + x.ToString() + "/" + y.ToString();
                else
                    strx = neg + x.ToString() + "/" + (y * Math.Pow(10, -1 * n)).ToString();
            }
            else
                strx = neg + (x * Math.Pow(10, n)).ToString() + "/" + y.ToString();
            if (Common == "Common Values : ")
                Common += "1";
            return strx;
        }
        /// <summary>
        /// The '*' padding lets the scan look ahead without running off the string. x is a
        /// candidate start and k a candidate period. Once a match runs into the padding, the bool
        /// overload confirms it. Characters passed over collect in strx. E.g. "1666666666666" gives
        /// "1#6". If no cycle is found, the whole string is returned with an empty cycle.
        /// </summary>
        string Repeat_Check(string str)
        {
            str += "********************";
            int x = 0, y = 1, k = 1, prev = 1;
            string strx = "", ry = "";
            bool pass = false;
            while (true)
            {
                if (pass && str[y] == '*')
                {
                    if (Repeat_Check(str.Substring(x),k))
                    {
                        ry = str.Substring(x, k);
                        break;
                    }
                    pass = false;
                    y = prev + 1;
                    prev = y;
                    k = 1;
                }
                if (!pass && str[y] == '*')
                {
                    strx = strx + str[x];
                    if (str[x + 2] != '*')
                    {
                        x++;
                        y = x + 1;
                        prev = y;
                        k = 1;
                    }
                    else
                    {
                        strx = str.Substring(0, str.IndexOf("*"));
                        ry = "";
                        break;
                    }
                }
                if (str[x] == str[y] && !pass)
                {
                    pass = true;
                    k = y - x;
                }
                else if (str[x] != str[y] && pass)
                {
                    pass = false;
                    y = prev;
                    k = 1;
                }
                if (k == 1)
                    prev++;
                y = y + k;
            }
            return strx + "#" + ry;
        }
        /// <summary>
        /// Returns true when each character up to the padding equals the one k places later, with
        /// more than one match counted.
        /// </summary>
        bool Repeat_Check(string str, int k)
        {
            bool var = false;
            int x = 0, count = 0;
            int y = x + k;
            while (true)
            {
                if (str[x] == '*')
                {
                    if (count > 1)
                        var = true;
                    break;
                }
                else if (str[y] == '*')
                {
                    x++;
                    y = x + k;
                }
                else if (str[x] != str[y])
                    break;
                else
                {
                    count++;
                    y = y + k;
                }
            }
            return var;
        }
        /// <summary>
        /// For "0.00123" this gives -2, the zeros after the point; for "12.5" it gives 2, the
        /// digits before the point.
        /// </summary>
        int No_Of_Tens(string str)
        {
            int ch = 0;
            if (str[0] == '0')
            {
                str = str.Substring(2);
                while (str[ch] == '0')
                    ch++;
                ch = (-1) * ch;
            }
            else
                while (str[ch] != '.')
                    ch++;
            return ch;
        }
    }
}
