/*
 * Wraps an audio sample rate as a whole number, with -1 as the marker for keeping the source rate.
 * Text is just the number, or the localized same-as-source label for -1; numeric mode throws for
 * the marker. Equality and hashing use only the value.
 */
using CYDANO.Shared.Resources;
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class SampleRate
    {
        private int val;

        public SampleRate(int value)
        {
            this.val = value;
        }

        public SampleRate()
        {
        }

        public int Value { get { return this.val; } set { this.val = value; } }
        public bool IsSameAsSource { get { return this.val == SameAsSource.Value; } }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                if (this.IsSameAsSource)
                {
                    throw new InvalidOperationException("Can't case SampleRate to string");
                }
                else
                {
                    return this.val.ToString();
                }
            }
            else
            {
                // For example, 44100 gives "44100" here and in numeric mode alike; only -1 differs
                // between the two modes.
                return this.val == SameAsSource.Value ? ResourcesHelper.SameAsSource : this.val.ToString();
            }
        }

        public string Name { get { return this.ToString(); } }
        public override string ToString()
        {
            return this.ToString(false);
        }

        public override int GetHashCode()
        {
            return this.val.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is SampleRate)
            {
                SampleRate target = (SampleRate)obj;
                // Only the value is compared, matching GetHashCode, so new SampleRate(-1) equals
                // SameAsSource.
                return this.val == target.val;
            }
            else
            {
                return false;
            }
        }

        public static SampleRate SameAsSource = new SampleRate(-1);
    }
}
