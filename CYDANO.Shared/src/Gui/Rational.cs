/*
 * Stores a fraction as an integer numerator and denominator, for values such as frame rates that
 * are not whole numbers. ToString(true) gives "num/den", while the default text is a decimal with
 * at most three fractional digits and no trailing zeros. Equality and hashing compare numerator
 * and denominator exactly, so 2/4 and 1/2 are different values.
 */
using CYDANO.Shared.Resources;
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class Rational
    {
        int num;
        int den;

        public Rational(int num, int den)
        {
            this.num = num;
            this.den = den;
        }

        public Rational()
        {
        }

        public int Num { get { return this.num; } set { this.num = value; } }
        public int Den { get { return this.den; } set { this.den = value; } }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                return string.Format("{0}/{1}", this.num, this.den);
            }
            else
            {
                // The cast to float comes before dividing; integer division would drop the
                // fraction.
                float val = (float)this.num / this.den;
                // Splits on both ',' and '.' so the integer and fractional parts separate
                // whichever decimal separator the current culture puts into float.ToString.
                string[] strs = val.ToString().Split(new char[] { ',', '.' });
                if (strs.Length < 1)
                {
                    throw new InvalidOperationException(string.Format("Cant cast Rational to string: {0}", this.ToString(false)));
                }
                else
                {
                    if (strs.Length == 1)
                    {
                        return strs[0];
                    }
                    else
                    {
                        string floatPart = strs[1];
                        // This truncates rather than rounds. For example, 30000/1001 prints as
                        // 29.97003, keeps "970", then drops the trailing zero to give "29.97";
                        // 24000/1001 gives "23.976".
                        if (floatPart.Length > 3)
                        {
                            floatPart = floatPart.Substring(0, 3);
                        }
                        while (floatPart.EndsWith("0"))
                        {
                            floatPart = floatPart.Substring(0, floatPart.Length - 1);
                        }
                        // If the kept digits were all zeros, only the integer part is returned.
                        if (floatPart.Length > 0)
                        {
                            return string.Format("{0}.{1}", strs[0], floatPart);
                        }
                        else
                        {
                            return strs[0];
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return this.ToString(false);
        }

        public override int GetHashCode()
        {
            // The XOR of both hashes gives fractions that are equal by Equals the same hash.
            return this.num.GetHashCode() ^ this.den.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is Rational)
            {
                Rational target = (Rational)obj;
                return this.num == target.num && this.den == target.den;
            }
            else
            {
                return false;
            }
        }
    }
}
