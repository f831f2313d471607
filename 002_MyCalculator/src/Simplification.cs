/*
 * Reduces a list of comma-separated natural numbers by their common factors and works out their
 * HCF and LCM. Simplify parses the values and rejects fewer than two. The array overload divides
 * out shared prime powers, recording them in Common and multiplying them into the HCF. Lcm_Finder
 * then builds the LCM from the reduced values, starting from the HCF. The caller reads Input,
 * Common, Hcf and Lcm after Simplify returns the reduced values joined by ", ".
 */
using System;

namespace My_Calculator
{
    class Simplification
    {
        public string Input = "", Common = "", Hcf = "", Lcm = "";
        public string Simplify(string str)
        {
            if (str.IndexOf("err-") > -1)
                return str;
            else
            {
                Input = "S(" + str + ")";
                double[] Rawvalues;
                string[] Nums = str.Split(',');
                if (Nums.Length < 2)
                    return "err-NEc";
                try{
                Rawvalues= Array.ConvertAll<string, double>(Nums, double.Parse);
                }
                catch (FormatException)
                {
                    return "err-NSc";
                }catch (OverflowException)
                {
                    return "err-LCa";
                }catch (Exception)
                {
                    return "err-UKn";
                }
                return Simplify(Rawvalues);
            }
        }
        /// <summary>
        /// p is the index of the smallest value and p2 the largest; a zero value gives err-NSn. The
        /// factor search is capped by the current smallest value, which shrinks as it is divided.
        /// Odd factors are tried in turn, and composites never divide because their primes are
        /// already gone. E.g. 12,18: halved once to 6,9, then divided by 3 to 2,3; the HCF is 6 and
        /// Common is "2^1  3^1".
        /// </summary>
        string Simplify(double[] numbers)
        {
            int ctr = 0, ctr2 = 0, p = 0;
            double factor = 0, ctrd = 1, p2 = -1;
            bool divisible = true;
            string strx = "";
            for (ctr = 0; ctr < numbers.Length; ctr++)
            {
                if (numbers[ctr] < numbers[p])
                    p = ctr;
                if (numbers[ctr] > p2)
                    p2 = numbers[ctr];
            }
            if (Array.IndexOf(numbers, 0d) > -1)
                return "err-NSn";
            Common = "Common Values : ";
            if (numbers[p] > 1)
            {
                while (divisible)
                {
                    for (ctr = 0; ctr < numbers.Length; ctr++)
                        if (numbers[ctr] % 2 != 0)
                        {
                            divisible = false;
                            break;
                        }
                    if (divisible)
                    {
                        for (ctr = 0; ctr < numbers.Length; ctr++)
                            numbers[ctr] = (numbers[ctr] / 2);
                        ctr2++;
                        ctrd = ctrd * 2;
                    }
                }
                if (ctr2 > 0)
                    Common = Common + "2^" + ctr2.ToString() + "  ";
                for (factor = 3; factor <= numbers[p]; factor = factor + 2)
                {
                    ctr2 = 0;
                    divisible = true;
                    while (divisible)
                    {
                        for (ctr = 0; ctr < numbers.Length; ctr++)
                            if (numbers[ctr] % factor != 0)
                            {
                                divisible = false;
                                break;

                            }
                        if (divisible)
                        {
                            for (ctr = 0; ctr < numbers.Length; ctr++)
                                numbers[ctr] = (numbers[ctr] / factor);
                            ctr2++;
                            ctrd = ctrd * factor;
                        }
                    }
                    if (ctr2 > 0)
                        Common = Common + factor.ToString() + "^" + ctr2.ToString() + "  ";
                }
                if (Common == "Common Values : ")
                    Common += "1";
            }
            else
                Common += "1";
            for (ctr = 0; ctr < numbers.Length; ctr++)
                strx = strx + numbers[ctr].ToString() + ", ";
            Hcf = "HCF = " + ctrd.ToString();
            Lcm = "LCM = " + Lcm_Finder(numbers, p2, ctrd);
            return strx.Substring(0, strx.Length - 2);
        }
        /// <summary>
        /// Each factor is multiplied in once per round for every round in which at least one value
        /// divides. This yields the highest power of that factor found in any value. E.g. 2,3 with
        /// HCF 6 gives 12, then 36. The search ends when all values are 1 or the factor passes max.
        /// </summary>
        string Lcm_Finder(double[] numbers, double max, double hcf)
        {
            int ctr = 0;
            double factor = 0, ctrd = hcf;
            bool divisible = true, done = false;
            while (divisible)
            {
                divisible = false;
                for (ctr = 0; ctr < numbers.Length; ctr++)
                    if (numbers[ctr] % 2 == 0)
                    {
                        if (!divisible)
                        {
                            ctrd = ctrd * 2;
                            divisible = true;
                        }
                        numbers[ctr] = numbers[ctr] / 2;
                    }
            }
            for (factor = 3; factor <= max && !done; factor = factor + 2)
            {
                divisible = true;
                done = true;
                while (divisible)
                {
                    divisible = false;
                    for (ctr = 0; ctr < numbers.Length; ctr++)
                        if (numbers[ctr] % factor == 0)
                        {
                            if (!divisible)
                            {
                                ctrd = ctrd * factor;
                                divisible = true;
                            }
                            numbers[ctr] = numbers[ctr] / factor;
                        }
                    for (ctr = 0; ctr < numbers.Length; ctr++)
                        if (numbers[ctr] != 1)
                        {
                            if (done)
                                done = false;
                            break;
                        }
                }
            }
            return ctrd.ToString();
        }
    }
}
