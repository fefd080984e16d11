/*
 * Wraps a frame rate held as a Rational fraction with an optional short label, using -1/1 as the
 * marker for keeping the source rate. Equality and hashing look only at numerator and denominator,
 * so the label never affects comparisons.
 */
using CYDANO.Shared.Resources;
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class Framerate
    {
        private Rational val;
        private string abbr;

        public Framerate(Rational value, string abbr)
        {
            this.val = value;
            this.abbr = abbr;
        }
        public Framerate(Rational value)
        {
            this.val = value;
        }
        public Framerate()
        {
        }

        public Rational Value { get { return this.val; } set { this.val = value; } }
        public string Abbr { get { return this.abbr; } set { this.abbr = value; } }
        /// <summary>
        /// Uses Rational.Equals, so only exactly -1/1 matches; -2/2 does not.
        /// </summary>
        public bool IsSameAsSource { get { return this.val.Equals(SameAsSource.Value); } }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                if (this.IsSameAsSource)
                {
                    // Numeric mode has no text for the marker value, so it throws.
                    throw new InvalidOperationException("Can't case Framerate to string");
                }
                else
                {
                    // Rational's parameterless ToString is its decimal form, so 30000/1001 yields
                    // "29.97" here, not the fraction.
                    return this.val.ToString();
                }
            }
            else
            {
                // For example, 25/1 with Abbr "A" gives "25 (A)", and with no Abbr just "25".
                return this.IsSameAsSource ? ResourcesHelper.SameAsSource : string.Format("{0}{1}", this.val, string.IsNullOrEmpty(this.abbr) ? string.Empty : string.Format(" ({0})", this.abbr));
            }
        }

        public override string ToString()
        {
            return this.ToString(false);
        }

        public string Name { get { return this.ToString(); } }
        public override int GetHashCode()
        {
            // The XOR of numerator and denominator hashes gives equal values equal hashes,
            // matching Equals.
            return this.val.Num.GetHashCode() ^ this.val.Den.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is Framerate)
            {
                Framerate target = (Framerate)obj;
                return this.val.Num == target.val.Num && this.val.Den == target.val.Den;
            }
            else
            {
                return false;
            }
        }

        public static Framerate SameAsSource = new Framerate(new Rational(-1, 1));
    }
}
