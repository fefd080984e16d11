/*
 * Bitrate expressed as a Rational value, with two sentinel instances, SameAsSource (-1) and Fixed
 * (-2), that stand for choices which are not a number. Equality and hashing defer to the Rational.
 * ToString switches between display text, which uses resource strings for the sentinels, and a
 * compact numeric form.
 */
using System;

using CYDANO.Shared.Resources;

namespace CYDANO.Shared.Data.Gui
{
    public class Bitrate
    {
        private Rational val;

        public static Bitrate SameAsSource = new Bitrate(-1);
        public static Bitrate Fixed = new Bitrate(-2);

        public Bitrate(Rational value)
        {
            this.val = value;
        }

        public Bitrate(int num)
        {
            this.val = new Rational(num, 1);
        }

        public Bitrate(int num, int den)
        {
            this.val = new Rational(num, den);
        }

        public Bitrate()
        {
        }

        public Rational Value
        {
            get { return val; }
            set { val = value; }
        }

        public bool IsSameAsSource
        {
            get
            {
                // Tests the numerator and denominator, so any Bitrate built from -1 counts, not
                // just the SameAsSource instance.
                if (val.Den != 1 || val.Num != -1)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsFixed
        {
            // Compares the Rational references (Rational has no == operator), unlike the
            // field-by-field check used for SameAsSource.
            get { return (val == Bitrate.Fixed.Value); }
        }

        public string Name
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                // The numeric form has no number to show for the sentinels, so asking for it
                // throws InvalidOperationException.
                if (IsSameAsSource || IsFixed)
                {
                    throw new InvalidOperationException("Can't cast Bitrate to string");
                }
                else
                {
                    // Appends k directly after the Rational's own text, while the display form
                    // below adds a space and kbit/s.
                    return String.Format("{0}{1}", val, "k");
                }
            }
            else
            {
                if (IsSameAsSource)
                {
                    return ResourcesHelper.SameAsSource;
                }
                else if (IsFixed)
                {
                    return ResourcesHelper.Fixed;
                }
                else
                {
                    return String.Format("{0} {1}", val, "kbit/s");
                }
            }
        }

        public override int GetHashCode()
        {
            return val.GetHashCode();
        }

        /// <summary>
        /// Any object that is not a Bitrate, including null, is unequal. GetHashCode above uses the
        /// same Rational, so equal bitrates hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Bitrate)
            {
                Bitrate r = (Bitrate)obj;
                return val.Equals(r.val);
            }

            return false;
        }
    }
}
